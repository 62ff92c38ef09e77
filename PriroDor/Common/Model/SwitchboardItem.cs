/*
 * Builds a switchboard entry from an XML element. Text, image, color, notification name and screen
 * number come from required child elements, while column and row are optional. SetColor turns the
 * color name into a Color, mostly taken from the current skin. CompareTo orders items by row and
 * then by column.
 */
using System;
using System.Xml;
using System.Drawing;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
     public class SwitchboardItem : IComparable
     {
          public SwitchboardItem(XmlElement xSwitchBoardItem)
          {
               if (xSwitchBoardItem == null) throw new ArgumentNullException("xSwitchBoardItem");

               ID = xSwitchBoardItem.GetAttribute("id");
               // The text, image, color, notification and screen_number children must all exist;
               // if one is missing, reading InnerText throws NullReferenceException.
               Text = xSwitchBoardItem.SelectSingleNode("text").InnerText;
               Image = xSwitchBoardItem.SelectSingleNode("image").InnerText;
               var color = xSwitchBoardItem.SelectSingleNode("color").InnerText;
               SetColor(color);
               NotificationName = xSwitchBoardItem.SelectSingleNode("notification").InnerText;
               // Convert.ToInt32 throws FormatException when the text is not a number.
               ScreenNumber = Convert.ToInt32(xSwitchBoardItem.SelectSingleNode("screen_number").InnerText);

               var screenPos = xSwitchBoardItem.SelectSingleNode("screen_position");
               // When screen_position is absent, ScreenColumn and ScreenRow stay 0, so the item
               // sorts ahead of any item with a positive row.
               if (screenPos != null)
               {
                    ScreenColumn = Convert.ToInt32(screenPos.SelectSingleNode("column").InnerText);
                    ScreenRow = Convert.ToInt32(screenPos.SelectSingleNode("row").InnerText);
               }
          }

          public string ID { get; set; }
          public string Text { get; set; }
          public string Image { get; set; }
          public Color Color { get; set; }
          public string NotificationName { get; set; }
          public int ScreenNumber { get; set; }
          public int ScreenColumn { get; set; }
          public int ScreenRow { get; set; }

          /// <summary>
          /// Compares row first and then column, ignoring ScreenNumber. For example, row 1 col 3
          /// against row 1 col 2 gives 1, and row 0 against row 2 gives -1. A null or
          /// non-SwitchboardItem argument gives 1.
          /// </summary>
          public int CompareTo(object obj)
          {
               var item = obj as SwitchboardItem;
               if (item == null) return 1;

               if (ScreenRow < item.ScreenRow) return -1;
               if (ScreenRow == item.ScreenRow)
                    if (ScreenColumn < item.ScreenColumn) return -1;
                    else if (ScreenColumn == item.ScreenColumn) return 0;
                    else return 1;
               return 1;
          }

          private void SetColor(string colorName)
          {
               // Names are matched case-sensitively. Red and DarkRed share one skin color, as do
               // DarkBlue and Navy, and any unlisted name falls back to the light blue skin color.
               // Skin.Current must be available when the constructor runs.
               switch (colorName)
               {
                    case "Red": Color = Skin.Current.GetColor(SkinColor.ButtonRedBackColor); break;
                    case "DarkRed": Color = Skin.Current.GetColor(SkinColor.ButtonRedBackColor); break;
                    case "Yellow": Color = System.Drawing.Color.Yellow; break;
                    case "White": Color = System.Drawing.Color.White; break;
                    case "Black": Color = System.Drawing.Color.Black; break;
                    case "Blue": Color = Skin.Current.GetColor(SkinColor.ButtonLightBlueBackColor); break;
                    case "Indigo": Color = Skin.Current.GetColor(SkinColor.ButtonPurpleBackColor); break;
                    case "DarkBlue": Color = Skin.Current.GetColor(SkinColor.ButtonDarkBlueBackColor); break;
                    case "Navy": Color = Skin.Current.GetColor(SkinColor.ButtonDarkBlueBackColor); break;
                    case "Green": Color = Skin.Current.GetColor(SkinColor.ButtonGreenBackColor); break;
                    default: Color = Skin.Current.GetColor(SkinColor.ButtonLightBlueBackColor); break;
               }
          }
     }
}
