/*
 * Reads and writes settings as XML through paired methods that take a save flag: with save set
 * they append child elements to a parent node, and with it cleared they look up children of the
 * same name and parse them back into the referenced variable. The scalar helpers (string, enum,
 * int, float, double, bool, color, point, rectangle) are built on AppendChild and
 * SelectSingleNode. The array helpers are built on the scalars: they write a length element and
 * one indexed child per cell inside a container. One routine can therefore be run with save true
 * to write and save false to read, as long as both runs use the same element names in the same
 * parent. On load the scalar helpers first assign the supplied default, so a missing or unparsable
 * element generally leaves that default in place, and most helpers pass caught exceptions to
 * MyMsgBox.ErrorBoxDev rather than letting them escape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Xml;

namespace RenleZa
{
    /// <summary>
    /// Every member is static, so no state carries over between calls. The XmlDocument argument
    /// serves mainly as the factory for new nodes and is never stored.
    /// </summary>
    public class XML
	{
		#region CreateElement
		/// <summary>
		/// Uses an empty prefix and an empty namespace URI, so the element is written as a bare
		/// name. Unlike the three-argument overload it does not check xmlDoc for null.
		/// </summary>
		public static XmlElement CreateElement(XmlDocument xmlDoc, string name)
		{
			return xmlDoc.CreateElement(string.Empty, name, string.Empty);
		}

		/// <summary>
		/// Returns null when xmlDoc is null. If CreateElement throws, for example on a name that is
		/// not a valid XML name, the error goes to MyMsgBox.ErrorBoxDev and null is returned; if a
		/// later step throws, the element built so far is returned.
		/// </summary>
		public static XmlElement CreateElement(XmlDocument xmlDoc, string name, string text)
		{
			if (xmlDoc == null) return null;

			XmlElement e = null;

			try
			{
				e = xmlDoc.CreateElement(string.Empty, name, string.Empty);
				// The text goes in as an XmlText child, so characters such as < or & are escaped
				// on output rather than read as markup.
				XmlText t = xmlDoc.CreateTextNode(text);
				e.AppendChild(t);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}

			return e;
		}
		#endregion

		#region GetElement
		/// <summary>
		/// With save set, it creates a fresh child called name, appends it to xmlParent and returns
		/// it. Without save, it returns the first node that name selects when read as an XPath
		/// expression relative to xmlParent, or null when nothing matches. The array and filter
		/// helpers use it so that one call yields the container in either direction. A null
		/// document or parent returns null in both modes.
		/// </summary>
		public static XmlElement GetElement(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name)
		{
			XmlElement element = null;

			if (xmlDoc == null || xmlParent == null) return element;

			try
			{
				if (save)
				{
					element = CreateElement(xmlDoc, name);
					xmlParent.AppendChild(element);
				}
				else
				{
					// The cast throws if the match is not an element, such as an attribute. The
					// catch then leaves element null.
					element = (XmlElement)xmlParent.SelectSingleNode(name);
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}

			return element;
		}
		#endregion

		#region AppendChild
		/// <summary>
		/// isText chooses between assigning InnerText on a bare element and building the element
		/// with a text node through the three-argument CreateElement. Either way the element ends
		/// up holding the text. The attribute is added before the element is attached to xmlParent.
		/// </summary>
		public static void AppendChild(XmlDocument xmlDoc, XmlNode xmlParent, string name, string text, bool isText = false, string attributeName = null, string attributeValue = null)
		{
			if (xmlDoc == null || xmlParent == null) return;

			try
			{
				XmlElement element;
				if (isText)
				{
					element = CreateElement(xmlDoc, name);
					element.InnerText = text;
				}
				else element = CreateElement(xmlDoc, name, text);

				SetAttribute(element, attributeName, attributeValue);
				xmlParent.AppendChild(element);
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
		}
		#endregion

		#region SetAttribute
		/// <summary>
		/// Does nothing when either the attribute name or its value is null or empty, so callers
		/// can leave the optional attribute arguments at null to mean no attribute. xmlElement
		/// itself is not checked.
		/// </summary>
		public static void SetAttribute(XmlElement xmlElement, string attributeName, string attributeValue)
		{
			if (string.IsNullOrEmpty(attributeName) || string.IsNullOrEmpty(attributeValue)) return;

			xmlElement.SetAttribute(attributeName, attributeValue);
		}
		#endregion

		#region SetString
		/// <summary>
		/// Save writes variable as the text of a new child. Load assigns defaultValue and then
		/// replaces it with the InnerText of the first matching child, so an empty element loads as
		/// an empty string, not as the default. With a null document or parent neither branch runs,
		/// and variable is left untouched even on load.
		/// </summary>
		public static void SetString(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref string variable, string defaultValue, string attributeName = null, string attributeValue = null)
		{
			try
			{
				if (xmlDoc == null || xmlParent == null) return;

				if (save)
				{
					AppendChild(xmlDoc, xmlParent, name, variable, true, attributeName, attributeValue);
				}
				else
				{
					variable = defaultValue;

					if (xmlParent != null)
					{
						XmlElement element = (XmlElement)xmlParent.SelectSingleNode(name);
						if (element != null) variable = element.InnerText;
					}
				}
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
		}
		#endregion

		#region SetEnum
		/// <summary>
		/// Each SetEnum overload stores the member name through SetString and passes the current
		/// name as the load default, so a missing element keeps the current value. An empty string
		/// then falls back to one fixed member per type, here AntiAlias. Any other text is parsed
		/// case-insensitively, so "antialias" loads as well. The parse runs outside SetString's try
		/// block, so a name that is not a member throws to the caller.
		/// </summary>
		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, ref SmoothingMode variable)
		{
			string s = Enum.GetName(typeof(SmoothingMode), variable);
			SetString(save, xmlDoc, xmlParent, "SmoothingMode", ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? SmoothingMode.AntiAlias : (SmoothingMode)Enum.Parse(typeof(SmoothingMode), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, ref FontStyle variable)
		{
			// Uses ToString rather than Enum.GetName because FontStyle is a flags enum.
			// Bold|Italic becomes "Bold, Italic", which GetName cannot name but Enum.Parse reads
			// back as the combined value.
			string s = variable.ToString();
			SetString(save, xmlDoc, xmlParent, "FontStyle", ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? FontStyle.Regular : (FontStyle)Enum.Parse(typeof(FontStyle), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, ref StringAlignment variable)
		{
			string s = Enum.GetName(typeof(StringAlignment), variable);
			SetString(save, xmlDoc, xmlParent, "StringAlignment", ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? StringAlignment.Center : (StringAlignment)Enum.Parse(typeof(StringAlignment), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, ref PenAlignment variable)
		{
			string s = Enum.GetName(typeof(PenAlignment), variable);
			SetString(save, xmlDoc, xmlParent, "PenAlignment", ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? PenAlignment.Center : (PenAlignment)Enum.Parse(typeof(PenAlignment), s, true);
		}

		/// <summary>
		/// Overloads that take a name let one parent hold several values of the same enum type
		/// under different element names. Overloads without a name always use the type name as the
		/// element name.
		/// </summary>
		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref DashStyle variable)
		{
			string s = Enum.GetName(typeof(DashStyle), variable);
			SetString(save, xmlDoc, xmlParent, name, ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? DashStyle.Solid : (DashStyle)Enum.Parse(typeof(DashStyle), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref LineJoin variable)
		{
			string s = Enum.GetName(typeof(LineJoin), variable);
			SetString(save, xmlDoc, xmlParent, name, ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? LineJoin.Round : (LineJoin)Enum.Parse(typeof(LineJoin), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref LineCap variable)
		{
			string s = Enum.GetName(typeof(LineCap), variable);
			SetString(save, xmlDoc, xmlParent, name, ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? LineCap.Flat : (LineCap)Enum.Parse(typeof(LineCap), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref DashCap variable)
		{
			string s = Enum.GetName(typeof(DashCap), variable);
			SetString(save, xmlDoc, xmlParent, name, ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? DashCap.Flat : (DashCap)Enum.Parse(typeof(DashCap), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, ref HatchStyle variable)
		{
			string s = Enum.GetName(typeof(HatchStyle), variable);
			SetString(save, xmlDoc, xmlParent, "HatchStyle", ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? HatchStyle.BackwardDiagonal : (HatchStyle)Enum.Parse(typeof(HatchStyle), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref ShapeType variable)
		{
			string s = Enum.GetName(typeof(ShapeType), variable);
			SetString(save, xmlDoc, xmlParent, name, ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? ShapeType.Rectangle : (ShapeType)Enum.Parse(typeof(ShapeType), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref WarpType variable)
		{
			string s = Enum.GetName(typeof(WarpType), variable);
			SetString(save, xmlDoc, xmlParent, name, ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? WarpType.None : (WarpType)Enum.Parse(typeof(WarpType), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref LichStyle variable)
		{
			string s = Enum.GetName(typeof(LichStyle), variable);
			SetString(save, xmlDoc, xmlParent, name, ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? LichStyle.Solid : (LichStyle)Enum.Parse(typeof(LichStyle), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref DirectionType variable)
		{
			string s = Enum.GetName(typeof(DirectionType), variable);
			SetString(save, xmlDoc, xmlParent, name, ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? DirectionType.Up : (DirectionType)Enum.Parse(typeof(DirectionType), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, ref BackgroundType variable)
		{
			string s = Enum.GetName(typeof(BackgroundType), variable);
			SetString(save, xmlDoc, xmlParent, "BackgroundType", ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? BackgroundType.Color : (BackgroundType)Enum.Parse(typeof(BackgroundType), s, true);
		}

		public static void SetEnum(bool save, XmlDocument xmlDoc, XmlNode xmlParent, ref ColorTransferMode variable)
		{
			string s = Enum.GetName(typeof(ColorTransferMode), variable);
			SetString(save, xmlDoc, xmlParent, "ColorTransferMode", ref s, s);
			if (!save) variable = string.IsNullOrEmpty(s) ? ColorTransferMode.RGB : (ColorTransferMode)Enum.Parse(typeof(ColorTransferMode), s, true);
		}
		#endregion

		#region SetInt
		/// <summary>
		/// Passes the current value as the default, so on load a missing or unparsable element
		/// leaves variable as it was.
		/// </summary>
		public static void SetInt(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref int variable)
		{
			SetInt(save, xmlDoc, xmlParent, name, ref variable, variable);
		}

		/// <summary>
		/// Save writes variable.ToString(); a null document or parent on save is absorbed by
		/// AppendChild. Load assigns defaultValue first, then int.Parse of the element text. Text
		/// such as "1.5" or "3000000000" makes int.Parse throw, the catch runs and variable keeps
		/// defaultValue.
		/// </summary>
		public static void SetInt(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref int variable, int defaultValue = 0, string attributeName = null, string attributeValue = null)
		{
			try
			{
				if (save)
				{
					AppendChild(xmlDoc, xmlParent, name, variable.ToString(), false, attributeName, attributeValue);
				}
				else
				{
					variable = defaultValue;

					if (xmlParent != null)
					{
						XmlElement element = (XmlElement)xmlParent.SelectSingleNode(name);
						if (element != null) variable = int.Parse(element.InnerText);
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}
		#endregion

		#region SetFloat
		public static void SetFloat(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref float variable)
		{
			SetFloat(save, xmlDoc, xmlParent, name, ref variable, variable);
		}

		/// <summary>
		/// Saves fixed-point text with decimals digits in the invariant culture, so a file reads
		/// back the same under any locale. For example 1.23456f with decimals 4 is written as
		/// "1.2346", and with decimals 0 as "1". The loaded value is therefore the rounded one, and
		/// load also parses with the invariant culture.
		/// </summary>
		public static void SetFloat(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref float variable, float defaultValue, int decimals = 4, string attributeName = null, string attributeValue = null)
		{
			try
			{
				if (save)
				{
					AppendChild(xmlDoc, xmlParent, name, variable.ToString("f" + decimals, NumberFormatInfo.InvariantInfo), false, attributeName, attributeValue);
				}
				else
				{
					variable = defaultValue;

					if (xmlParent != null)
					{
						XmlElement element = (XmlElement)xmlParent.SelectSingleNode(name);
						if (element != null) variable = float.Parse(element.InnerText, NumberFormatInfo.InvariantInfo);
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}
		#endregion

		#region SetDouble
		/// <summary>
		/// Unlike SetFloat it uses no fixed digit count: the value is written with the default
		/// invariant format, for example 0.1 becomes "0.1". There is no overload that takes the
		/// current value as the default.
		/// </summary>
		public static void SetDouble(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref double variable, double defaultValue, string attributeName = null, string attributeValue = null)
		{
			try
			{
				if (save)
				{
					AppendChild(xmlDoc, xmlParent, name, variable.ToString(NumberFormatInfo.InvariantInfo), false, attributeName, attributeValue);
				}
				else
				{
					variable = defaultValue;

					if (xmlParent != null)
					{
						XmlElement element = (XmlElement)xmlParent.SelectSingleNode(name);
						if (element != null) variable = double.Parse(element.InnerText, NumberFormatInfo.InvariantInfo);
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}
		#endregion

		#region SetBool
		public static void SetBool(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref bool variable)
		{
			SetBool(save, xmlDoc, xmlParent, name, ref variable, variable);
		}

		/// <summary>
		/// Save writes bool.ToString, which gives "True" or "False".
		/// </summary>
		public static void SetBool(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref bool variable, bool defaultValue, string attributeName = null, string attributeValue = null)
		{
			try
			{
				if (save)
				{
					AppendChild(xmlDoc, xmlParent, name, variable.ToString(), false, attributeName, attributeValue);
				}
				else
				{
					variable = defaultValue;

					if (xmlParent != null)
					{
						XmlElement element = (XmlElement)xmlParent.SelectSingleNode(name);
						if (element != null)
						{
							// Trimming and lowercasing let " TRUE " read as true, and "1" is
							// accepted too. Any other text, including "yes" or an empty element,
							// reads as false rather than as the default.
							string value = element.InnerText.Trim().ToLowerInvariant();
							variable = value == "true" || value == "1" ? true : false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}
		#endregion

		#region SetColor
		public static void SetColor(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref Color variable)
		{
			SetColor(save, xmlDoc, xmlParent, name, ref variable, variable);
		}

		/// <summary>
		/// Save skips when the document or parent is null and delegates the text format to
		/// FilterIO.SaveColor1. Load accepts two layouts, described below.
		/// </summary>
		public static void SetColor(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref Color variable, Color defaultValue, string attributeName = null, string attributeValue = null)
		{
			try
			{
				if (save)
				{
					if (xmlDoc == null || xmlParent == null) return;

					AppendChild(xmlDoc, xmlParent, name, new FilterIO().SaveColor1(variable), false, attributeName, attributeValue);
				}
				else
				{
					variable = defaultValue;

					if (xmlParent != null)
					{
						// The first layout is separate A, R, G and B children under the element
						// name; these paths are built as XPath child steps.
						XmlElement xmlA = (XmlElement)xmlParent.SelectSingleNode(name + "/A");
						XmlElement xmlR = (XmlElement)xmlParent.SelectSingleNode(name + "/R");
						XmlElement xmlG = (XmlElement)xmlParent.SelectSingleNode(name + "/G");
						XmlElement xmlB = (XmlElement)xmlParent.SelectSingleNode(name + "/B");

						// If any of R, G or B is missing, the element's own text is handed to
						// FilterIO.StringToColor, even when an A child exists.
						if (xmlR != null && xmlG != null && xmlB != null)
						{
							// Without A, the three-argument FromArgb gives an opaque colour with
							// alpha 255. A component outside 0 to 255 makes FromArgb throw, and
							// the colour stays at defaultValue.
							if (xmlA != null)
							{
								variable = Color.FromArgb(int.Parse(xmlA.InnerText), int.Parse(xmlR.InnerText), int.Parse(xmlG.InnerText), int.Parse(xmlB.InnerText));
							}
							else variable = Color.FromArgb(int.Parse(xmlR.InnerText), int.Parse(xmlG.InnerText), int.Parse(xmlB.InnerText));
						}
						else
						{
							var colo = (XmlElement)xmlParent.SelectSingleNode(name);
							if (colo != null) variable = FilterIO.StringToColor(colo.InnerText);
						}
					}
				}
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
		}
		#endregion

		#region SetPoint
		/// <summary>
		/// Save writes the X and Y integers as two children of a new element. On load both children
		/// are required.
		/// </summary>
		public static void SetPoint(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref Point variable, Point defaultValue)
		{
			try
			{
				if (save)
				{
					if (xmlDoc == null || xmlParent == null) return;

					XmlElement e = xmlDoc.CreateElement(string.Empty, name, string.Empty);
					AppendChild(xmlDoc, e, "X", variable.X.ToString());
					AppendChild(xmlDoc, e, "Y", variable.Y.ToString());
					xmlParent.AppendChild(e);
				}
				else
				{
					variable = defaultValue;

					if (xmlParent != null)
					{
						XmlElement xmlX = (XmlElement)xmlParent.SelectSingleNode(name + "/X");
						XmlElement xmlY = (XmlElement)xmlParent.SelectSingleNode(name + "/Y");
						// If X or Y is absent, reading InnerText of null throws, the catch runs
						// and variable keeps defaultValue.
						variable = new Point(int.Parse(xmlX.InnerText), int.Parse(xmlY.InnerText));
					}
				}
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
		}

		/// <summary>
		/// Same layout as SetPoint, but the coordinates are written as fixed-point text in the
		/// invariant culture. For example (1.5, 2.0) with decimals 2 becomes "1.50" and "2.00".
		/// </summary>
		public static void SetPointF(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref PointF variable, PointF defaultValue, int decimals = 4)
		{
			try
			{
				if (save)
				{
					if (xmlDoc == null || xmlParent == null) return;

					string format = "f" + decimals;

					XmlElement e = xmlDoc.CreateElement(string.Empty, name, string.Empty);
					AppendChild(xmlDoc, e, "X", variable.X.ToString(format, NumberFormatInfo.InvariantInfo));
					AppendChild(xmlDoc, e, "Y", variable.Y.ToString(format, NumberFormatInfo.InvariantInfo));
					xmlParent.AppendChild(e);
				}
				else
				{
					variable = defaultValue;

					if (xmlParent != null)
					{
						XmlElement xmlX = (XmlElement)xmlParent.SelectSingleNode(name + "/X");
						XmlElement xmlY = (XmlElement)xmlParent.SelectSingleNode(name + "/Y");
						variable = new PointF(float.Parse(xmlX.InnerText, NumberFormatInfo.InvariantInfo), float.Parse(xmlY.InnerText, NumberFormatInfo.InvariantInfo));
					}
				}
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
		}

		/// <summary>
		/// Writes X, Y, Width and Height with the default invariant float format, with no fixed
		/// decimals. On load all four children are required, otherwise the rectangle stays at
		/// defaultValue.
		/// </summary>
		public static void SetRectangleF(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref RectangleF variable, RectangleF defaultValue)
		{
			try
			{
				if (save)
				{
					if (xmlDoc == null || xmlParent == null) return;

					XmlElement e = xmlDoc.CreateElement(string.Empty, name, string.Empty);
					AppendChild(xmlDoc, e, "X", variable.X.ToString(NumberFormatInfo.InvariantInfo));
					AppendChild(xmlDoc, e, "Y", variable.Y.ToString(NumberFormatInfo.InvariantInfo));
					AppendChild(xmlDoc, e, "Width", variable.Width.ToString(NumberFormatInfo.InvariantInfo));
					AppendChild(xmlDoc, e, "Height", variable.Height.ToString(NumberFormatInfo.InvariantInfo));
					xmlParent.AppendChild(e);
				}
				else
				{
					variable = defaultValue;

					if (xmlParent != null)
					{
						XmlElement xmlX = (XmlElement)xmlParent.SelectSingleNode(name + "/X");
						XmlElement xmlY = (XmlElement)xmlParent.SelectSingleNode(name + "/Y");
						XmlElement xmlW = (XmlElement)xmlParent.SelectSingleNode(name + "/Width");
						XmlElement xmlH = (XmlElement)xmlParent.SelectSingleNode(name + "/Height");
						variable = new RectangleF(float.Parse(xmlX.InnerText, NumberFormatInfo.InvariantInfo), float.Parse(xmlY.InnerText, NumberFormatInfo.InvariantInfo), float.Parse(xmlW.InnerText, NumberFormatInfo.InvariantInfo), float.Parse(xmlH.InnerText, NumberFormatInfo.InvariantInfo));
					}
				}
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
		}
		#endregion

		#region Array

		/// <summary>
		/// The container named name holds Length0, Length1 and one child per cell called B{i}_{j},
		/// so cell [1,2] is stored as "B1_2". arr must already be allocated; a null array returns
		/// at once. On load, the stored lengths are clamped to arr's own dimensions, so the array
		/// is never resized. For example, stored 5x5 data read into a 3x4 array fills only the 3x4
		/// cells, and cells beyond the stored lengths keep their current values.
		/// </summary>
		public static void SetBools(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, bool[,] arr, bool defaultValue)
		{
			try
			{
				if (xmlDoc == null || xmlParent == null || arr == null) return;

				string format = "B{0}_{1}";
				int length0 = 0, length1 = 0;
				XmlElement element = GetElement(save, xmlDoc, xmlParent, name);

				// Save Length Count
				if (save)
				{
					length0 = arr.GetLength(0);
					length1 = arr.GetLength(1);

					AppendChild(xmlDoc, element, "Length0", length0.ToString());
					AppendChild(xmlDoc, element, "Length1", length1.ToString());
				}
				else
				{
					// This resolves to the SetInt overload that uses the current value, 0, as the
					// default. A missing container or Length element therefore gives 0, and the
					// loops read nothing.
					SetInt(false, null, element, "Length0", ref length0);
					length0 = Math.Min(length0, arr.GetLength(0));
					SetInt(false, null, element, "Length1", ref length1);
					length1 = Math.Min(length1, arr.GetLength(1));
				}

				if (element != null)
				{
					for (int i = 0; i < length0; i++)
					{
						for (int j = 0; j < length1; j++)
						{
							// A cell whose B element is absent gets defaultValue rather than
							// keeping its old value.
							SetBool(save, xmlDoc, element, string.Format(format, i, j), ref arr[i, j], defaultValue);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// Same layout and clamping as SetBools, with cells named I{i}_{j}. Each cell goes through
		/// SetInt, so an unparsable cell falls back to defaultValue.
		/// </summary>
		public static void SetInts(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, int[,] arr, int defaultValue)
		{
			try
			{
				if (xmlDoc == null || xmlParent == null || arr == null) return;

				string format = "I{0}_{1}";
				int length0 = 0, length1 = 0;
				XmlElement element = GetElement(save, xmlDoc, xmlParent, name);

				// Save Length Count
				if (save)
				{
					length0 = arr.GetLength(0);
					length1 = arr.GetLength(1);

					AppendChild(xmlDoc, element, "Length0", length0.ToString());
					AppendChild(xmlDoc, element, "Length1", length1.ToString());
				}
				else
				{
					SetInt(false, null, element, "Length0", ref length0);
					length0 = Math.Min(length0, arr.GetLength(0));
					SetInt(false, null, element, "Length1", ref length1);
					length1 = Math.Min(length1, arr.GetLength(1));
				}

				if (element != null)
				{
					for (int i = 0; i < length0; i++)
					{
						for (int j = 0; j < length1; j++)
						{
							SetInt(save, xmlDoc, element, string.Format(format, i, j), ref arr[i, j], defaultValue);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// On load with a null arr, a new array is allocated with the stored Length: Length 4
		/// yields new int[4] filled from I0 to I3. A non-null arr keeps its size and the stored
		/// length is clamped to it. On save, GetElement has already appended the container before
		/// the null check, so a null arr leaves an empty container.
		/// </summary>
		public static void SetInts(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref int[] arr, int defaultValue)
		{
			try
			{
				if (xmlDoc == null || xmlParent == null) return;

				string format = "I{0}";
				int length = 0;
				XmlElement element = GetElement(save, xmlDoc, xmlParent, name);

				//  Save Length Count
				if (save)
				{
					if (arr == null) return;
					length = arr.Length;

					AppendChild(xmlDoc, element, "Length", length.ToString());
				}
				else
				{
					SetInt(false, null, element, "Length", ref length);
					if (arr == null) arr = new int[length];
					else length = Math.Min(length, arr.Length);
				}

				if (element != null)
				{
					for (int i = 0; i < length; i++)
					{
						SetInt(save, xmlDoc, element, string.Format(format, i), ref arr[i], defaultValue);
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// Same layout as the one-dimensional SetInts, with children F0, F1 and so on. arr is never
		/// reallocated, and decimals is passed through to each SetFloat call.
		/// </summary>
		public static void SetFloats(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, float[] arr, float defaultValue, int decimals = 4)
		{
			try
			{
				if (xmlDoc == null || xmlParent == null || arr == null) return;

				string format = "F{0}";
				int length = 0;
				XmlElement element = GetElement(save, xmlDoc, xmlParent, name);

				// Save Length Count
				if (save)
				{
					length = arr.Length;

					AppendChild(xmlDoc, element, "Length", length.ToString());
				}
				else
				{
					SetInt(false, null, element, "Length", ref length);
					length = Math.Min(length, arr.Length);
				}

				if (element != null)
				{
					for (int i = 0; i < length; i++)
					{
						SetFloat(save, xmlDoc, element, string.Format(format, i), ref arr[i], defaultValue, decimals);
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// Cells are named C{i}_{j}. A cell with no stored colour loads as Color.White; there is no
		/// default parameter.
		/// </summary>
		public static void SetColors(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, Color[,] arr)
		{
			try
			{
				if (xmlDoc == null || xmlParent == null || arr == null) return;

				string format = "C{0}_{1}";
				int length0 = 0, length1 = 0;
				XmlElement element = GetElement(save, xmlDoc, xmlParent, name);

				// Save Length Count
				if (save)
				{
					length0 = arr.GetLength(0);
					length1 = arr.GetLength(1);

					AppendChild(xmlDoc, element, "Length0", length0.ToString());
					AppendChild(xmlDoc, element, "Length1", length1.ToString());
				}
				else
				{
					SetInt(false, null, element, "Length0", ref length0);
					length0 = Math.Min(length0, arr.GetLength(0));
					SetInt(false, null, element, "Length1", ref length1);
					length1 = Math.Min(length1, arr.GetLength(1));
				}

				if (element != null)
				{
					for (int i = 0; i < length0; i++)
					{
						for (int j = 0; j < length1; j++)
						{
							SetColor(save, xmlDoc, element, string.Format(format, i, j), ref arr[i, j], Color.White);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// Works on an array copy: save writes it, and load fills it and copies each item back into
		/// the list, so the list's Count never changes. The return value on save is the list count.
		/// On load it is the stored Length, which can exceed the list: for a file with Length 5 and
		/// a list of 3, three colours are read and 5 is returned. A null list returns 0 without
		/// touching the XML.
		/// </summary>
		public static int SetColors(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, List<Color> arr)
		{
			int length = 0;

			if (arr == null) return length;

			if (save)
			{
				SetColors(save, xmlDoc, xmlParent, name, arr.ToArray());
				length = arr.Count;
			}
			else
			{
				Color[] arr2 = arr.ToArray();
				length = SetColors(save, xmlDoc, xmlParent, name, arr2);
				for (int i = 0; i < arr2.Length; i++) arr[i] = arr2[i];
			}

			return length;
		}

		/// <summary>
		/// On save it returns arr.Length. On load it returns the stored Length before clamping,
		/// which can be larger than arr.Length. An exception returns whatever length was set before
		/// it.
		/// </summary>
		public static int SetColors(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, Color[] arr)
		{
			int length = 0;

			try
			{
				if (xmlDoc == null || xmlParent == null || arr == null) return length;

				string format = "C{0}";
				int count = 0;
				XmlElement element = GetElement(save, xmlDoc, xmlParent, name);

				// Save Length Count
				if (save)
				{
					length = count = arr.Length;

					AppendChild(xmlDoc, element, "Length", count.ToString());
				}
				else
				{
					SetInt(false, null, element, "Length", ref count);
					length = count;
					count = Math.Min(count, arr.Length);
				}

				if (element != null)
				{
					// count is already clamped here, so no index goes past arr. Colours missing
					// from the file load as Color.White.
					for (int i = 0; i < count; i++)
					{
						SetColor(save, xmlDoc, element, string.Format(format, i), ref arr[i], Color.White);
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}

			return length;
		}

		/// <summary>
		/// Same allocation rules as the one-dimensional SetInts, with children P0, P1 and so on. A
		/// point missing X or Y is caught inside SetPoint and set to defaultValue, and the loop
		/// continues with the next index.
		/// </summary>
		public static void SetPoints(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, ref Point[] arr, Point defaultValue)
		{
			try
			{
				if (xmlDoc == null || xmlParent == null) return;

				string format = "P{0}";
				int length = 0;
				XmlElement element = GetElement(save, xmlDoc, xmlParent, name);

				// Save Length Count
				if (save)
				{
					if (arr == null) return;
					length = arr.Length;

					AppendChild(xmlDoc, element, "Length", length.ToString());
				}
				else
				{
					SetInt(false, null, element, "Length", ref length);
					if (arr == null) arr = new Point[length];
					else length = Math.Min(length, arr.Length);
				}

				if (element != null)
				{
					for (int i = 0; i < length; i++)
					{
						SetPoint(save, xmlDoc, element, string.Format(format, i), ref arr[i], defaultValue);
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// Same clamped two-dimensional layout as SetBools, with cells named PF{i}_{j}. Each cell
		/// goes through SetPointF with the given decimals.
		/// </summary>
		public static void SetPointFs(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, PointF[,] arr, PointF defaultValue, int decimals = 4)
		{
			try
			{
				if (xmlDoc == null || xmlParent == null || arr == null) return;

				string format = "PF{0}_{1}";
				int length0 = 0, length1 = 0;
				XmlElement element = GetElement(save, xmlDoc, xmlParent, name);

				// Save Length Count
				if (save)
				{
					length0 = arr.GetLength(0);
					length1 = arr.GetLength(1);

					AppendChild(xmlDoc, element, "Length0", length0.ToString());
					AppendChild(xmlDoc, element, "Length1", length1.ToString());
				}
				else
				{
					SetInt(false, null, element, "Length0", ref length0);
					length0 = Math.Min(length0, arr.GetLength(0));
					SetInt(false, null, element, "Length1", ref length1);
					length1 = Math.Min(length1, arr.GetLength(1));
				}

				if (element != null)
				{
					for (int i = 0; i < length0; i++)
					{
						for (int j = 0; j < length1; j++)
						{
							SetPointF(save, xmlDoc, element, string.Format(format, i, j), ref arr[i, j], defaultValue, decimals);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		#endregion

		#region SetFilter
		/// <summary>
		/// Save wraps the element returned by filter.SaveXml in a container called name. Load
		/// passes that container's Filter child to filter.OpenXml together with xmlDoc; the child
		/// is null if absent. A null filter returns early in both modes, so the instance must exist
		/// before the call. A missing container on load throws inside the try and goes to the
		/// catch.
		/// </summary>
		public static void SetFilter(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, IFilter filter)
		{
			try
			{
				if (xmlDoc == null || xmlParent == null || filter == null) return;

				XmlElement element = GetElement(save, xmlDoc, xmlParent, name);
				if (save)
				{
					XmlElement filterElement = filter.SaveXml(xmlDoc);
					element.AppendChild(filterElement);
				}
				else
				{
					XmlElement filterNode = (XmlElement)element.SelectSingleNode("Filter");
					filter.OpenXml(xmlDoc, filterNode);
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// On save it returns true exactly when filter is null. On load it returns true only when
		/// filter is null and the container has a Filter child. A missing container, a null
		/// document or parent, or any exception gives false. This matches SetFilter, which does
		/// nothing for a null filter.
		/// </summary>
		public static bool NeedToCreateFilter(bool save, XmlDocument xmlDoc, XmlNode xmlParent, string name, IFilter filter)
		{
			try
			{
				if (xmlDoc == null || xmlParent == null) return false;

				if (save)
				{
					if (filter != null) return false;

					return true;
				}
				else
				{
					XmlElement element = GetElement(save, xmlDoc, xmlParent, name);

					if (element != null)
					{
						XmlElement filterNode = (XmlElement)element.SelectSingleNode("Filter");

						if (filter == null && filterNode != null) return true;
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}

			return false;
		}
		#endregion
	}
}
