/*
 * Server reply to a permit check: a validity flag and an optional action id.
 */
using System;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO
{
    public class PermitCheckResult
    {
        public bool IsValid { get; set; }
        public Guid? ActionID { get; set; }
    }
}
