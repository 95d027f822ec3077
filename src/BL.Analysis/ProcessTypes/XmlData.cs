using System;
using System.Linq;
using System.Xml.XPath;
using System.IO;
using WeR.Infrastructure.AOP;
using PostSharp.Aspects;

namespace BL.Analysis.ProcessTypes
{
	public class XmlData
	{
		string sXmlString;


		public XmlData(string sXmlText)
		{
			sXmlString = sXmlText;
		}

		///-----------------------------------------------------------------
		/// <summary>
		/// Read a field from a string of XML data
		/// </summary>
		/// <param name="sRecordName">XPath of the record attribute to match</param>
		/// <param name="sEntry">value the record attribute must have</param>
		/// <param name="iField">index of the child field to read</param>
		/// <returns>the value of the field, or an empty string if no record matches</returns>
		///-----------------------------------------------------------------
		[BaseMethodAspect.ForTraceAndNoUWaitOnly]
		public string XmlRead(string sRecordName, string sEntry, int iField)
		{
			string sReturn;

			try
			{
				string sValue = "";

				// parse the sXmlString
				StringReader sr = new StringReader(sXmlString);

				XPathDocument xPath = new XPathDocument(sr);
				XPathNavigator Xnav = xPath.CreateNavigator();

				// sRecordName must be an open predicate ending in an attribute, since only
				// "=literal]" is appended; "//rec[@id" with "a" gives "//rec[@id='a']". Only the
				// first match is read.
				XPathExpression Exp = Xnav.Compile(sRecordName + "=" + XPathLiteral(sEntry) + "]");
				XPathNodeIterator Iter = Xnav.Select(Exp);

				if (Iter.MoveNext())
				{
					XPathNavigator currentNav = Iter.Current.Clone();

					string sName = currentNav.GetAttribute(sRecordName, "");

					currentNav.MoveToFirstChild();
					// A failed MoveToNext leaves the navigator in place, so an index past the last
					// child returns the last child's value.
					for (int i = 0; i < iField; i++)
					{
						currentNav.MoveToNext();
					}

					sValue = currentNav.Value;
				}

				sr.Close();
				sr.Dispose();

				sReturn = sValue;
			}
			catch (Exception)
			{
				throw;
			}

			return sReturn;

		}

		// Builds an XPath string literal that holds the value as plain text
		private static string XPathLiteral(string sValue)
		{
			if (sValue == null || !sValue.Contains("'"))
				return "'" + sValue + "'";
			if (!sValue.Contains("\""))
				return "\"" + sValue + "\"";
			// Splits around single quotes, e.g. a'b"c becomes concat('a',"'",'b"c').
			return "concat('" + sValue.Replace("'", "',\"'\",'") + "')";
		}
	}
}
