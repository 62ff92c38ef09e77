/*
 * Holds the state of one payment button: its name, amount, payment type and a dirty flag, next to
 * the Android Button that shows it.
 */
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Payment
{
    public class PaymentButtonInfo
    {
        private string _name;
		public decimal Amount;
		public PaymentTypes PaymentType;
		public Android.Widget.Button Control;
		public bool Dirty;

        public string Name
        {
            get { return _name; }
            // Setting Name also writes the button's label; the constructor sets the field directly
            // and leaves the label as it was.
            set
            {
                _name = value;
                Control.Text = value;
            }
        }


        public PaymentButtonInfo(string name,PaymentTypes type,Android.Widget.Button control)
		{
            _name = name;
			Amount = 0.0m;
			PaymentType = type;
			Control = control;
			Dirty = false;
		}
	}
}
