/*
 * Holds a resident user's account number, optional panel service package and service package code,
 * and overrides the base role so every instance reports Resident.
 */
namespace BL.Users.User
{
	public class ResidentAdlUser : BaseAdlUser, WeR.Infrastructure.Interfaces.Users.IResidentAdlUser
	{
		#region Private/Public Properties

		private string accountNumber;
		public string AccountNumber
		{
			get => accountNumber;
			set => accountNumber = value;
		}

		public override WeR.Infrastructure.Interfaces.Users.AdlUserRolesEnum Role => WeR.Infrastructure.Interfaces.Users.AdlUserRolesEnum.Resident;

		/// <summary>
		/// Nullable, so a resident with no panel package stays null instead of defaulting to the
		/// enum's zero value.
		/// </summary>
		private LORRITOR.Zeus.Core.Model.Enums.PanelServicePackages? panelServicePackage;

		public LORRITOR.Zeus.Core.Model.Enums.PanelServicePackages? PanelServicePackage
		{
			get => panelServicePackage;
			set => panelServicePackage = value;
		}

		private string servicePackageCode;

		public string ServicePackageCode
		{
			get => servicePackageCode;
			set => servicePackageCode = value;
		}

		#endregion
	}
}
