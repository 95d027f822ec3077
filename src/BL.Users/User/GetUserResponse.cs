using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Infrastructure.Ioc;
using System;

namespace BL.Users.User;

/// <summary>
/// Adds profile, contact, language and service package fields to UserResponse; every property here
/// is a plain backing field with no validation, so any value, including null, is stored and
/// returned as given.
/// </summary>
public class GetUserResponse : UserResponse, IGetUserResponse
{
    /// <summary>
    /// Both nested objects are resolved from the shared IocManager instance during construction, so
    /// a new response already holds container-supplied objects for PanelDetails and AccountInfo
    /// before any values are mapped in.
    /// </summary>
    public GetUserResponse()
    {
        PanelDetails = IocManager.Instance.Resolve<IInstallationAccount>();
        AccountInfo = IocManager.Instance.Resolve<IAccount>();
    }

    private CareGiverType? _careGiver;
    /// <summary>
    /// Nullable, so an unset caregiver type stays distinct from any real enum value.
    /// </summary>
    public CareGiverType? CareGiver
    {
        get => _careGiver;
        set => _careGiver = value;
    }

    private DateTime? _birthDate;
    public DateTime? BirthDate
    {
        get => _birthDate;
        set => _birthDate = value;
    }

    private string _address;
    public string Address
    {
        get => _address;
        set => _address = value;
    }

    private string _homePhone;
    public string HomePhone
    {
        get => _homePhone;
        set => _homePhone = value;
    }

    private string _cellPhoneNumber;
    public string CellPhoneNumber
    {
        get => _cellPhoneNumber;
        set => _cellPhoneNumber = value;
    }

    /// <summary>
    /// Nullable, so a missing language is told apart from an id of 0.
    /// </summary>
    private int? _languageId;
    public int? LanguageId
    {
        get => _languageId;
        set => _languageId = value;
    }

    /// <summary>
    /// Set first by the constructor; the setter can later replace it with another instance or with
    /// null.
    /// </summary>
    private IAccount _accountInfo;
    public IAccount AccountInfo
    {
        get => _accountInfo;
        set => _accountInfo = value;
    }

    private IInstallationAccount _panelDetails;
    public IInstallationAccount PanelDetails
    {
        get => _panelDetails;
        set => _panelDetails = value;
    }

    private string _servicePackageCode;
    public string ServicePackageCode
    {
        get => _servicePackageCode;
        set => _servicePackageCode = value;
    }
}
