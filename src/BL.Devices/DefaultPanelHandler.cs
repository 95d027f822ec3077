using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Entites;

namespace BL.Devices;

/// <summary>
///     Default panel handler class.
/// </summary>
public class DefaultPanelHandler : IDefaultPanelHandler
{
    /// <summary>
    ///     Gets the IPanelsDataManager.
    /// </summary>
    private IPanelsDataManager PanelsDataManager => _panelsDataManager ??= IocManager.Instance.Resolve<IPanelsDataManager>();

    #region Public Methods And Operators

    /// <summary>
    ///   Set the default panel by user email.
    /// </summary>
    /// <param name = "userName">
    ///     The user name.
    /// </param>
    /// <returns>
    ///     The Panel Id.
    /// </returns>
    public int? SetDefaultPanel(string userName)
    {
        return SetDefaultPanel(userName, null);
    }

    /// <summary>
    ///   Set the default panel by user email and new defalut panel id.
    /// </summary>
    /// <param name = "userName">
    ///     The user name.
    /// </param>
    /// <param name = "panelId">
    ///     The panel Id to set as default.
    /// </param>
    /// <returns>
    ///     The Panel Id.
    /// </returns>
    public int? SetDefaultPanel(string userName, int panelId)
    {
        return SetDefaultPanel(userName, new int?(panelId));
    }

    #endregion

    #region methods

    /// <summary>
    ///   Get the default panel.
    /// </summary>
    /// <param name = "userPanels">
    ///     The user panels.
    /// </param>
    /// <returns>
    ///     The panel info.
    /// </returns>
    private UserPanelInfo GetDefaultPanel(IEnumerable<UserPanelInfo> userPanels)
    {
        return userPanels?.SingleOrDefault(o => o.IsDefault && !o.DeletedDate.HasValue);
    }

    /// <summary>
    ///   Set the default panel by user email and new defalut panel id.
    /// </summary>
    /// <param name = "userName">
    ///     The user name.
    /// </param>
    /// <param name = "panelId">
    ///     The panel Id to set as default.
    /// </param>
    /// <returns>
    ///     The Panel Id.
    /// </returns>
    private int? SetDefaultPanel(string userName, int? panelId)
    {
        try
        {
            _logger.DebugMethodEntrance("SetDefaultPanel", userName, panelId);

            var userPanels = PanelsDataManager.GetPanelInfoByUserEmail(userName);

            if (userPanels == null)
            {
                return null;
            }

            // If default and valid panel id already exists return it
            if (panelId != null && !IsNeedToSetDefaultPanelByExistingDefault(GetDefaultPanel(userPanels), panelId))
            {
                return panelId.Value;
            }

            // Select the new default panel Id
            var newDefaultPanelId = panelId != null && IsNewDefaultPanelExistsAndValid(userPanels, panelId.Value)
                                        ? panelId.Value
                                        : SelectNewDefaultPanelId(userPanels);

            if (newDefaultPanelId != null)
            {
                PanelsDataManager.SetDefaultPanel(userName, newDefaultPanelId.Value);
            }

            return newDefaultPanelId;
        }
        finally
        {
            _logger.DebugMethodExit("SetDefaultPanel", userName, panelId);
        }
    }

    /// <summary>
    ///     Is need to update the default panel by existing default panel.
    /// </summary>
    /// <param name="currentDefaultPanel">The current default panel.</param>
    /// <param name="newDefaultPanelId">The new default panel id.</param>
    /// <returns>True if need, otherwise false.</returns>
    private bool IsNeedToSetDefaultPanelByExistingDefault(UserPanelInfo currentDefaultPanel, int? newDefaultPanelId)
    {
        return newDefaultPanelId == null || currentDefaultPanel == null || currentDefaultPanel.PanelId != newDefaultPanelId.Value;
    }

    /// <summary>
    ///     Is new default panel exists and valid.
    /// </summary>
    /// <param name="userPanels">The users panels.</param>
    /// <param name="panelId">The panel id.</param>
    /// <returns>True if exists and valid, otherwise false.</returns>
    private bool IsNewDefaultPanelExistsAndValid(IEnumerable<UserPanelInfo> userPanels, int panelId)
    {
        var newDefaultPanel = userPanels.SingleOrDefault(o => o.PanelId == panelId);

        if (newDefaultPanel == null)
        {
            return false;
        }

        return newDefaultPanel.DeletedDate == null;
    }

    /// <summary>
    ///     Select the new default by user panels.
    /// </summary>
    /// <param name="userPanels">The user panels.</param>
    /// <returns>The new defaut panel id.</returns>
    private static int? SelectNewDefaultPanelId(IEnumerable<UserPanelInfo> userPanels)
    {
        var panelInfo = userPanels.Where(o => o.DeletedDate == null)
                                  .OrderBy(o => o.Roles.GetHashCode())
                                  .ThenBy(o => o.RegisterationDate)
                                  .ElementAtOrDefault(0);

        int? result = null;

        if (panelInfo != null)
        {
            result = panelInfo.PanelId;
        }

        return result;
    }

    #endregion

    #region FIELDS

    private readonly Logger _logger = new(typeof(DefaultPanelHandler), WeRLogicalUnit.BL);

    /// <summary>
    ///     The panels data manager.
    /// </summary>
    private IPanelsDataManager _panelsDataManager;

    #endregion
}
