using System;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO
{
    /// <summary>
    /// Amount and TransactionID are non-nullable fields, so a response that never sets them still
    /// carries zero and Guid.Empty.
    /// </summary>
    public class TransactionResponse
    {
        public bool Approved;  // If true is the property of credit card request success; If false property, said the failure

        public string ApprovalCode; // Approval code

        public string ErrorMessage; // Payment failure message displayed to the user

        public int ErrorCode; // Payment failure error code

        public Guid TransactionID; //For payment data, represents the transaction ID

        public Decimal Amount;

        public string Extra;
    }
}
