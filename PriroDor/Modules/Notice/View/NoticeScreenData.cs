/*
 * Builds the list of NoticeItem fields shown on the notice screen. GetNoticeItems first makes sure
 * the type-list and notice proxies are registered with the facade, and keeps the type lists in
 * _lists as sources for the dropdowns. It then reads the notice screen setting: if the setting
 * parses as name:number pairs, CreateCustomDataItems builds only the fields it enables, and
 * otherwise a fixed default set is returned. Both paths store the comment field in
 * _predefinedCommentsNoticeItem, so FilterPredefinedComments can later replace its suggestions for
 * a violation scheme. The camera row's click handler sends a Camera_Capture notification through
 * the facade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using static Cybelor.PriroDor.Mobile.Common.Model.Location;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.View
{
    public static class NoticeScreenData
    {
        /// <summary>
        /// Type lists taken from the TypeListProxy by GetNoticeItems. GetList reads them when
        /// either path builds the dropdown fields.
        /// </summary>
        private static List<TypeList> _lists;

        /// <summary>
        /// The comment field from the most recent build that created one. It is kept so
        /// FilterPredefinedComments can replace its DataSource without rebuilding the list.
        /// </summary>
        private static NoticeItem _predefinedCommentsNoticeItem;

        public static List<NoticeItem> GetNoticeItems()
        {
            // Each proxy is registered on first use, so the later RetrieveProxy<NoticeProxy>()
            // calls here and in CreateCustomDataItems find one.
            TypeListProxy typeListProxy = Facade.Instance.RetrieveProxy<TypeListProxy>();
            if (typeListProxy == null) 
            {
                typeListProxy = new TypeListProxy();
                Facade.Instance.RegisterProxy(typeListProxy);
            }

            _lists = (List<TypeList>)typeListProxy.TypeLists;

            NoticeProxy noticeProxy = Facade.Instance.RetrieveProxy<NoticeProxy>();
            if (noticeProxy == null)
            {
                noticeProxy = new NoticeProxy();
                Facade.Instance.RegisterProxy(noticeProxy);
            }

            var items = new List<NoticeItem>();
            // A missing setting gives the empty string. The pattern needs at least one colon, so
            // the empty string cannot match and the default fields are used.
            var setting = Current.SettingValues.GetString(Settings.NOTICE_SCREEN_SETTINGS, "");
            // The pattern accepts comma-separated name:digits pairs with optional whitespace, such
            // as "Plate:2, VIN:1, camera:1". Names may contain only letters, and the digits may be
            // empty, so "plate:" also matches.
            var regex = new Regex (@"^(\s)*(?<name>[a-zA-Z]*)(\s)*:(\s)*(?<value>(\d)*)((\s)*,(\s)*(?<name>[a-zA-Z]*)(\s)*:(\s)*(?<value>((\d)*)))*$");

            // If building the custom items fails, the error is logged, the partial list is
            // discarded and the default fields are built instead. Examples are Int32.Parse on an
            // empty value such as "plate:", or on a number too large for an int.
            try 
            {
                if(regex.IsMatch(setting))
                {
                    CreateCustomDataItems(items, setting, regex);
                    return items;
                }
            }
            catch (Exception exception)
            {
                DebugLog.WriteException(exception);
                items.Clear();
            }
            // The comment suggestions are fetched here for Guid.Empty. FilterPredefinedComments
            // later replaces them with the suggestions for a given violation scheme id.
            var comments = Facade.Instance.RetrieveProxy<NoticeProxy>().GetAvailableComments(Guid.Empty);
            // The height is 40 scaled by the screen factor, and the 2048-character bound in the
            // regex matches MaxChars.
            _predefinedCommentsNoticeItem = new NoticeItem
            {
                Key = "Comment",
                ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.AutoCompleteField,
                AllowSpace = true,
                DataSource = (IList)comments,
                Multiline = true,
                Height = 40 * Skin.ScreenScaleFactor,
                MaxChars = 2048,
                RegexpValidation = "^.{0,2048}$"
            };
            
            // The default set is a header, then plate, state, make, body and color marked
            // required, then optional VIN, comment, parking due, stall, permit and the picture
            // counter. Plate takes 1 to 12 uppercase letters or digits, and VIN takes 4 to 17.
            // Parking Due allows at most two integer digits and up to two decimals, so "12.5"
            // passes and "123" fails. The dropdowns get their entries from GetList by type list
            // name, and a dropdown is empty when its list is absent.
            items.AddRange(new List<NoticeItem>
                           {
                               new NoticeItemHeader{Key = "Vehicle Information"},
                               new NoticeItem
                               {
                                   Key = "Plate", 
                                   ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.TextField, 
                                   InventoryXPath = "InventoryPackage/Inventory/PrimaryTag", 
                                   Required = true, 
                                   RegexpValidation = "^[A-Z0-9]{1,12}$"
                               },
                               new NoticeItem
                               {
                                   Key = "State", 
                                   ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.DropDownList, 
                                   DataSource = (IList)GetList(_lists, "Vehicle States"), 
                                   Required = true
                               },
                               new NoticeItem
                               {
                                   Key = "Make", 
                                   ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.DropDownList, 
                                   DataSource = (IList)GetList(_lists, "Vehicle Make"), 
                                   Required = true
                               },
                               new NoticeItem
                               {
                                   Key = "Body", 
                                   ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.DropDownList, 
                                   DataSource = (IList)GetList(_lists, "Vehicle Body"), 
                                   Required = true
                               },
                               new NoticeItem
                               {
                                   Key = "Color", 
                                   ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.DropDownList, 
                                   DataSource = (IList)GetList(_lists, "Vehicle Color"), 
                                   Required = true
                               },
                               new NoticeItem
                               {
                                   Key = "VIN", 
                                   ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.TextField, 
                                   RegexpValidation = "^[A-Z0-9]{4,17}$"
                               },
                               _predefinedCommentsNoticeItem,
                               new NoticeItem
                               {
                                   Key = "Parking Due", 
                                   ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.NumericField, 
                                   RegexpValidation = @"^([1-9]{0,1})([0-9]{1})(\.[0-9][0-9]{0,1})?$",
                                   GreaterThan = 0.25
                               },
                               new NoticeItem
                               {
                                   Key = "Stall Number", 
                                   ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.TextField, 
                                   InventoryXPath = "InventoryPackage/Inventory/Stall", 
                                   RegexpValidation = @"^[0-9A-Z\-]{0,12}$"
                               },
                               new NoticeItem
                               {
                                   Key = "Permit", 
                                   ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.TextField, 
                                   InventoryXPath = "InventoryPackage/Inventory/SecondaryTag",
                                   RegexpValidation = @"^[0-9A-Z\-]{0,20}$"
                               },
                               new NoticeItem
                               {
                                   Key = "Pictures Taken", 
                                   Value = 0, 
                                   ClickHandler = OpenCameraCommand
                               }
                           });
            return items;
        }

        /// <summary>
        /// Builds the fields named in the setting, in the fixed order set here and not in the order
        /// written in the setting. A value of 0 leaves the field out, exactly 2 makes it required,
        /// and any other positive value shows it as optional. For "VIN:1, Plate:2, camera:1" the
        /// items are the header, a required Plate, an optional VIN and the picture counter.
        /// </summary>
        private static void CreateCustomDataItems(List<NoticeItem> items, string settingsString, Regex regex)
        {
            var match = regex.Match(settingsString);
            var dictionary = new Dictionary<string, int>();
            // The name and value groups each record one capture per pair, even when the value is
            // empty. So capture i of one group lines up with capture i of the other.
            var count = match.Groups["name"].Captures.Count;
            for (var i = 0; i < count; i++)
            {
                // Names are lowercased, so "Plate" and "PLATE" give the same key. Only the first
                // occurrence of a name is kept.
                var prop = match.Groups["name"].Captures[i].Value.ToLower();
                if (!dictionary.ContainsKey(prop))
                {
                    // Int32.Parse throws on an empty or too large value, and GetNoticeItems
                    // catches that exception.
                    dictionary.Add(prop, Int32.Parse(match.Groups["value"].Captures[i].Value));
                }
            }
            // The header is added even when the setting enables no field.
            items.Add(new NoticeItemHeader{Key = "Vehicle Information"});
            if (dictionary.ContainsKey("plate") && dictionary["plate"] > 0)
            {
                items.Add(new NoticeItem
                    {
                        Key = "Plate",
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.TextField,
                        InventoryXPath = "InventoryPackage/Inventory/PrimaryTag",
                        Required = dictionary["plate"] == 2,
                        RegexpValidation = "^[A-Z0-9]{1,12}$"
                    });
            }
            // Parker Name and Parker Address appear only in this path. Parker Name accepts up to
            // 100 uppercase letters, digits, spaces or hyphens.
            if (dictionary.ContainsKey("parkername") && dictionary["parkername"] > 0)
            {
                items.Add(new NoticeItem
                    {
                        Key = "Parker Name",
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.TextField,
                        Required = dictionary["parkername"] == 2,
                        RegexpValidation = "^[A-Z0-9 -]{0,100}$"
                    });
            }
            if (dictionary.ContainsKey("parkeraddress") && dictionary["parkeraddress"] > 0)
            {
                items.Add(new NoticeItem
                    {
                        Key = "Parker Address",
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.AddressPopup,
                        Required = dictionary["parkeraddress"] == 2,
                    });
            }
            if (dictionary.ContainsKey("state") && dictionary["state"] > 0)
            {
                items.Add(new NoticeItem
                {
                    Key = "State",
                    ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.DropDownList,
                    DataSource = (IList)GetList(_lists, "Vehicle States"), 
                    Required = dictionary["state"] == 2
                });
            }
            if (dictionary.ContainsKey("make") && dictionary["make"] > 0)
            {
                items.Add(new NoticeItem
                    {
                        Key = "Make", 
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.DropDownList, 
                        DataSource = (IList)GetList(_lists, "Vehicle Make"), 
                        Required = dictionary["make"] == 2
                    });
            }
            if (dictionary.ContainsKey("body") && dictionary["body"] > 0)
            {
                items.Add(new NoticeItem
                    {
                        Key = "Body",
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.DropDownList,
                        DataSource = (IList)GetList(_lists, "Vehicle Body"),
                        Required = dictionary["body"] == 2
                    });
            }
            if (dictionary.ContainsKey("color") && dictionary["color"] > 0)
            {
                items.Add(new NoticeItem
                    {
                        Key = "Color",
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.DropDownList,
                        DataSource = (IList)GetList(_lists, "Vehicle Color"),
                        Required = dictionary["color"] == 2
                    });
            }
            if (dictionary.ContainsKey("vin") && dictionary["vin"] > 0)
            {
                items.Add(new NoticeItem
                    {
                        Key = "VIN",
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.TextField,
                        RegexpValidation = "^[A-Z0-9]{4,17}$",
                        Required = dictionary["vin"] == 2
                    });
            }
            if (dictionary.ContainsKey("comments") && dictionary["comments"] > 0)
            {
                // As in the default path, suggestions start from Guid.Empty. The new item replaces
                // _predefinedCommentsNoticeItem, so later filtering acts on it.
                var comments = Facade.Instance.RetrieveProxy<NoticeProxy>().GetAvailableComments(Guid.Empty);
                _predefinedCommentsNoticeItem = new NoticeItem
                    {
                        Key = "Comment",
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.AutoCompleteField,
                        AllowSpace = true,
                        DataSource = (IList)comments,
                        Multiline = true,
                        Height = 40 * Skin.ScreenScaleFactor,
                        MaxChars = 2048,
                        RegexpValidation = "^.{0,2048}$",
                        Required = dictionary["comments"] == 2
                    };
                items.Add(_predefinedCommentsNoticeItem);
            }
            if (dictionary.ContainsKey("due") && dictionary["due"] > 0)
            {
                // Here Parking Due allows up to four integer digits, so "1234.5" passes where the
                // default field would reject it.
                items.Add(new NoticeItem
                    {
                        Key = "Parking Due",
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.NumericField,
                        RegexpValidation = @"^([1-9]{0,1})([0-9]{1,3})(\.[0-9][0-9]{0,1})?$",
                        GreaterThan = 0.25,
                        Required = dictionary["due"] == 2
                    });
            }
            if (dictionary.ContainsKey("stall") && dictionary["stall"] > 0)
            {
                items.Add(new NoticeItem
                    {
                        Key = "Stall Number",
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.TextField,
                        InventoryXPath = "InventoryPackage/Inventory/Stall",
                        RegexpValidation = @"^[0-9A-Z\-]{0,12}$",
                        Required = dictionary["stall"] == 2
                    });
            }
            if (dictionary.ContainsKey("permit") && dictionary["permit"] > 0)
            {
                items.Add(new NoticeItem
                    {
                        Key = "Permit",
                        ControlType = Cybelor.EvraRen.CustomUI.Controls.ControlType.TextField,
                        InventoryXPath = "InventoryPackage/Inventory/SecondaryTag",
                        RegexpValidation = @"^[0-9A-Z\-]{0,20}$",
                        Required = dictionary["permit"] == 2
                    });
            }
            if (dictionary.ContainsKey("camera") && dictionary["camera"] > 0)
            {
                // The picture counter starts at 0 and opens the camera when clicked. It takes no
                // Required flag from the setting.
                items.Add(new NoticeItem 
                    { 
                        Key = "Pictures Taken",
                        Value = 0,
                        ClickHandler = OpenCameraCommand
                    });
            }
        }

        private static void OpenCameraCommand()
        {
            // The camera capture is requested by notification name through the facade, not by a
            // direct call.
            Facade.Instance.SendNotification("Camera_Capture");
        }

        /// <summary>
        /// Does nothing until a build has stored a comment field. A non-null field means
        /// GetNoticeItems has run, so the NoticeProxy is already registered. The comments for the
        /// given scheme are then assigned to that same item, which stays in the list returned
        /// earlier.
        /// </summary>
        public static void FilterPredefinedComments(Guid violationSchemeID)
        {
            if (_predefinedCommentsNoticeItem != null)
            {
                _predefinedCommentsNoticeItem.DataSource = (IList)Facade.Instance.RetrieveProxy<NoticeProxy>().GetAvailableComments(violationSchemeID);
            }
        }

        /// <summary>
        /// Copies the entries of the first type list whose Name equals name exactly into a new
        /// list. A null or empty lists argument, or no match, gives an empty list, so the dropdown
        /// gets no choices instead of a null source.
        /// </summary>
        private static IList<object> GetList(List<TypeList> lists, string name)
        {
            var items = new List<object>();
            if (lists == null || lists.Count == 0)
            {
                return items;
            }
            var list = lists.Find(l => l.Name == name);
            if (list == null)
            {
                return items;
            }
            foreach (var entry in list.Entries)
            {
                items.Add(entry);
            }
            return items;
        }
    }
}
