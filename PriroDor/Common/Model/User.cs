/*
 * Turns an XML user element into a user object. The constructor reads the ID, names, login, stored
 * password hash, badge number, extra lines, an optional signature blob ID and the child Route
 * elements into properties, and keeps the element for GetUserXInfo. The parameterless constructor
 * leaves everything at defaults except an empty route list. ComparePassword checks a clear-text
 * password by re-hashing it through HashPassword with the stored value's first two characters as
 * salt. Current reads CurrentUser from the UserProxy retrieved through Facade.Instance.
 */
using System;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using System.Xml;
using System.Collections.Generic;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
	public class User
	{
		/// <summary>
		/// Stays null when the parameterless constructor is used, so GetUserXInfo then returns
		/// null.
		/// </summary>
		private readonly XmlElement _xUser;

		public User()
		{
			RouteList = new List<RouteListEntry>();
		}

		public XmlElement GetUserXInfo()
		{
			return _xUser;
		}

		public User(XmlElement xUser)
		{
			if (xUser == null)
			{
				throw new ArgumentNullException("xUser");
			}

			_xUser = xUser;
			// GetAttribute returns an empty string for a missing attribute, and new Guid throws a
			// FormatException on it, so UserID must be present and well formed.
			UserID = new Guid(xUser.GetAttribute("UserID"));
			FirstName = xUser.GetAttribute("FirstName");
			LastName = xUser.GetAttribute("LastName");
			Login = xUser.GetAttribute("Login");
			PasswordHash = xUser.GetAttribute("DevicePassHash");
			BadgeNumber = xUser.GetAttribute("BadgeNumber");
			ExtraLine1 = xUser.GetAttribute("ExtraLine1");
			ExtraLine2 = xUser.GetAttribute("ExtraLine2");

			// An empty or absent attribute gives null instead of a format error.
			SignatureImageBlob = string.IsNullOrEmpty(xUser.GetAttribute("SignatureImageBlob")) ? (Guid?)null : new Guid(xUser.GetAttribute("SignatureImageBlob"));
			RouteList = new List<RouteListEntry>();

			// Only direct child elements named Route are read, in document order.
			XmlNodeList routes = xUser.SelectNodes("Route");
			if (routes != null)
			{
				foreach (XmlElement xRoute in routes)
				{
					RouteList.Add(new RouteListEntry(xRoute));
				}
			}
		}

		// Convenient properties
		public Guid UserID { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Login { get; set; }
		public string PasswordHash { get; set; }
		public Guid? SignatureImageBlob { get; set; }
		public string BadgeNumber { get; set; }
		public string ExtraLine1 { get; set; }
		public string ExtraLine2 { get; set; }
		public IList<RouteListEntry> RouteList { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} {1}", FirstName, LastName);
		}

		public string DisplayName
		{
			get { return string.Format("{0} {1}", FirstName, LastName); }
		}

		/// <summary>
		/// Utility property for getting the current user object from the User Proxy
		/// </summary>
		public static User Current
		{
			get { return Facade.Instance.RetrieveProxy<UserProxy>().CurrentUser; }
		}

		/// <summary>
		/// Compare Password
		/// </summary>
		/// <param name="testPasswordClear"></param>
		/// <returns></returns>
		public bool ComparePassword(string testPasswordClear)
		{
			if (string.IsNullOrEmpty(testPasswordClear))
			{
				return false;
			}

			if (string.IsNullOrEmpty(PasswordHash))
			{
				return false;
			}

			// HashPassword writes the two salt characters ahead of the hex digest, so the stored
			// value's first two characters are its salt, e.g. "ab" followed by 40 hex digits gives
			// salt 'a','b'.
			var salt = new char[2];
			salt[0] = PasswordHash[0];
			salt[1] = PasswordHash[1];
			var hashValue = HashPassword(salt, testPasswordClear);

			// An ordinal string comparison, so the stored digest must use the same uppercase hex
			// that HashPassword emits.
			return PasswordHash == hashValue;
		}

		private static string HashPassword(char[] salt, string passwd)
		{

			if (passwd == null)
			{
				throw new ArgumentNullException("passwd");
			}
			if (passwd == String.Empty)
			{
				throw new ArgumentException("password cannot be empty string", "passwd");
			}

			// Bytes 0 and 1 hold the salt and the ASCII password bytes start at index 2; each salt
			// char is cast to a byte, keeping only its low 8 bits.
			var passwdBytes = new byte[passwd.Length + 2];
			System.Text.Encoding.ASCII.GetBytes(passwd, 0, passwd.Length, passwdBytes, 2);
			passwdBytes[0] = (byte)salt[0];
			passwdBytes[1] = (byte)salt[1];

			var hash = new System.Security.Cryptography.SHA1CryptoServiceProvider();
			var hashOut = hash.ComputeHash(passwdBytes);

			// The result is 42 characters: the two salt chars, then 40 uppercase hex digits for
			// the 20-byte SHA-1 digest.
			var sb = new System.Text.StringBuilder();
			sb.Append(salt);
			foreach (var b in hashOut)
			{
				sb.Append(b.ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
