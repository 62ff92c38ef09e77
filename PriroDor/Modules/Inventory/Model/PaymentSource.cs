/*
 * Lists the ushort codes stored in InventoryDC.PaymentSource. HonorBox (1) is the default for new
 * records and for VO data with no source.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
	public class PaymentSource
	{
		public const ushort HonorBox = 1;
		public const ushort Paybox = 2;
		public const ushort PayByPhone = 3;
		public const ushort OnlineServer = 4;
		public const ushort EventParking = 5;
		public const ushort VehicleRegistration = 12;
	}
}
