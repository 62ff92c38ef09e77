/*
 * Serializes a set of ActivityVO records under an ArrayOfActivityVO root, inside an Items element.
 */
using System.Xml.Serialization;


namespace Cybelor.PriroDor.Mobile.Common.Model.VO
{
	[XmlRoot("ArrayOfActivityVO")]
	public class ArrayOfActivityVO
	{
		[XmlArrayItem("ActivityVO", typeof(ActivityVO))]
		[XmlArray("Items")]
		public ActivityVO[] Items { get; set; }
	}
}
