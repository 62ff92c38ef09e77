/*
 * Wraps an image file path for list display: the constructor keeps the full path and takes the
 * file name from it, and ToString returns that name, so a path ending in plate1.png shows as
 * plate1.png.
 */
using System.IO;
using System.Xml.Serialization;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO;

#pragma warning disable 108

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Model
{
	/// <summary>
	/// Used to display available plate images in the image viewer
	/// </summary>
	public class EnumerableFile
	{
		public string ImagePath;
		
		public string Name;
		
		public EnumerableFile (string path)
		{
			ImagePath = path;
			Name = System.IO.Path.GetFileName(path);
		}
		
		public override string ToString()
		{
			return Name;
		}
	}
}
