/*
 * Serializable holder for swiped card details: the name, the account number, the expiry in two
 * forms, the first and last four digits, and an optional key.
 */
using System;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
    [Serializable]
    public class SwipeCardInfo
    {
        public string NameOnCard { get; set; }

        public string AccountNo { get; set; }

        public DateTime ExpDate { get; set; }
        public int ExpYear { get; set; }
        public int ExpMonth { get; set; }

        public string First4 { get; set; }

        public string Last4 { get; set; }

        public Guid? Key { get; set; }
    }
}
