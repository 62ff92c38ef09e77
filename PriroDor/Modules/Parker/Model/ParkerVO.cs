using System;
using LitJson;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Model
{
    public class ParkerVO
    {
        public Guid ParkerID { get; set; }
        public string VehicleTag { get; set; }
        public string DisplayName { get; set; }
        public ParkerVO()
        {
        }
        public ParkerVO(JsonData json)
        {
            ParkerID = new Guid((string)json["ParkerID"]);
            VehicleTag = (string)json["VehicleTag"];
            DisplayName = (string)json["DisplayName"];
        }

        public override string ToString()
        {
            return VehicleTag;
        }
    }
}
