#region Using statements
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.FluidUI.Controls.Interfaces;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Common.View.Input;
using Cybelor.PriroDor.Mobile.Modules.Notice.Controller;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Modules.Notice.View;
using Cybelor.EvraRen.MVC.Interfaces;
#endregion

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Model
{
	/// <summary>
	/// A notice item on a form
	/// </summary>
	public class NoticeItem : IDisplayItem, IItemHeight
    {
        private string _displayValue;
    	
    	/// <summary>
        /// The key used to index the item
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// The value being displayed
        /// </summary>
        public string DisplayValue
        {
            get
            {
                if (_displayValue == null)
                {
                    return Value != null ? Value.ToString() : string.Empty;
                }
                return _displayValue;
            }
            set { _displayValue = value; }
        }

        /// <summary>
        /// Actual hidden data value
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Type of control to be used for this item
        /// </summary>
        public ControlType? ControlType { get; set; }

        /// <summary>
        /// The data source (optional) (like drop down fields)
        /// </summary>
        public IList DataSource { get; set; }

        /// <summary>
        /// Regular expression to validate the data
        /// </summary>
        public string RegexpValidation { get; set; }

        /// <summary>
        /// Input value must be greater than this (if applicable)
        /// </summary>
        public object GreaterThan { get; set; }

        /// <summary>
        /// Input value must be less than this (if applicable)
        /// </summary>
        public object LessThan { get; set; }

        /// <summary>
        /// Can the data entry be left blank?
        /// </summary>
        public bool Required { get; set; }

        /// <summary>
        /// Indicates if this data item describes a violation
        /// </summary>
        public bool IsViolation { get; set; }

    	/// <summary>
		/// xpath query to get inventory data from the violations inventory
		/// </summary>
    	public string InventoryXPath { get; set; }

		/// <summary>
		/// Allow spaces on a formatted string
		/// </summary>
		public bool AllowSpace { get; set; }

		/// <summary>
		/// Allow multiline input
		/// </summary>
		public bool Multiline { get; set; }

		/// <summary>
		/// Max characters that are allowed if not specified the default value is used
		/// </summary>
		public int MaxChars { get; set; }

		/// <summary>
		/// Specifies a handler to be called when this item is clicked
		/// </summary>
        public System.Action ClickHandler { get; set; }


    	///<summary>
    	/// Controls the items height on certain list controls like Menu and OptionList
    	///</summary>
    	public int Height
    	{
			get { return _height; }
			set { _height = value; }
    	}

    	private int _height = 23 * Skin.ScreenScaleFactor;
		
	}

    public class NoticeItemHeader : NoticeItem, IGroupHeader
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public NoticeItemHeader()
        {
            this.IsViolation = false;
        }

        /// <summary>
        /// Used to provide a title string immediately
        /// </summary>
        /// <param name="title"></param>
        public NoticeItemHeader(string title)
        {
            this.Title = title;
            this.IsViolation = false;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Represents the key
        /// </summary>
        public string Title
        {
            get { return this.Key; }
            set { this.Key = value; }
        }

        #endregion
    }
}
