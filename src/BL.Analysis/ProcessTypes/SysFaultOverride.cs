/*
 * Declares SysFaultOverrideCls, an internal class whose one member, Update, runs an empty body.
 */
using System.Web.UI.WebControls;
using WeR.Infrastructure.Data;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.AOP;
using static WeR.Infrastructure.Web.WebReportBase;
using WeR.Infrastructure.Logging.Exceptions;

namespace BL.Analysis.ProcessTypes
{
	#region SysFaultOverrideCls

	class SysFaultOverrideCls
	{
		#region Properties


		#endregion

		#region Methods
		#region Update

		/// <summary>
		/// Update takes no input, reads no state and returns at once; the WeRLogicalUnit attribute
		/// is the only thing attached to it.
		/// </summary>
		[WeRLogicalUnit()]
		public void Update()
		{ }
		#endregion
		#endregion
	}

	#endregion
}
