/*
 * Declares XmlData, an internal class with no members; its XmlRead region holds no code.
 */
using System.Xml.XPath;
using WeR.Infrastructure.Data;
using WeR.Infrastructure.Logging;
using System.Web.UI.WebControls;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.AOP;
using SbApi;
using WeR.Infrastructure;

namespace BL.Analysis.ProcessTypes
{
	#region   XmlData 

	class XmlData
	{
		#region Attributes

		#endregion


		#region Methods

		#region XmlRead

		#endregion
		#endregion
	}
	#endregion
}
