/*
 * Applies the per-token outcomes of a push send. It loads the notification settings for all tokens
 * in one call, then works through the items grouped by action. Remove tokens are deleted,
 * ThrottlingSuspect and DelayPush tokens get a delay worked out from their settings, and all the
 * delays are saved in one call at the end. Any other action value is passed over.
 */
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.ServicePackages;

namespace BL.Notifications.Push.Response
{
    public class PushNotificationResponseHandler : IPushNotificationResponseHandler
    {
        private readonly INotificationsDataAccess _notificationsDataAccess;
        private readonly IServicePackageDataAccess _servicePackageDataAccess;

        public PushNotificationResponseHandler(INotificationsDataAccess notificationsDataAccess,
            IServicePackageDataAccess servicePackageDataAccess)
        {
            _notificationsDataAccess = notificationsDataAccess;
            _servicePackageDataAccess = servicePackageDataAccess;
        }

        [PseudoLongMethod]
        public void HandleTokenResponseActions(PushTypes pushType, PushNotificationResponseActionItemDtoCollection tokenActions)
        {
            // An empty collection skips the settings lookup and all writes.
            if (tokenActions.Any())
            {
                // Every token that will be delayed must be a key here, since the lookup below uses
                // the indexer, which throws KeyNotFoundException for a missing token.
                Dictionary<string, IServicePackagePeriodicNotificationsSettings> communicationSettingsPerToken = _servicePackageDataAccess.GetServicePackagePeriodicNotificationsSettingsByMobilePushToken(tokenActions.GetAllTokens());

                var groupedItems = tokenActions.GetGroupedByAction();
                // Dictionary.Add throws ArgumentException if the same token shows up twice across
                // the two delay groups.
                var tokensDelay = new Dictionary<string, int>();
                foreach (var action in groupedItems)
                {
                    switch (action.Key)
                    {
                        case PushNotificationResponseActionEnum.Remove:
                            var tokens = action.Value.Select(o => o.Token).ToList();
                            _notificationsDataAccess.RemoveTokens(tokens);
                            break;
                        case PushNotificationResponseActionEnum.ThrottlingSuspect:
                        case PushNotificationResponseActionEnum.DelayPush:
                            foreach (var token in action.Value)
                            {
                                // The delay depends on both the settings and the action, so one
                                // token's settings can give a different delay for
                                // ThrottlingSuspect than for DelayPush.
                                var delay = communicationSettingsPerToken[token.Token].CalculatePushDelay(action.Key);
                                tokensDelay.Add(token.Token, delay);
                            }
                            break;
                    }
                }

                // When nothing needs a delay, for example when every item is Remove, no delay
                // write is made.
                if (tokensDelay.Any())
                {
                    _notificationsDataAccess.SetTokensDelay(tokensDelay);
                }
            }
        }
    }
}
