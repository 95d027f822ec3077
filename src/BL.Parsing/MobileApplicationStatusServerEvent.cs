/*
 * Server event carrying a mobile application's status and the statuses of its paired devices; it
 * builds its alert message by taking the base message and attaching a specific event resolved from
 * the IoC container.
 */
using LORRITOR.Zeus.Core.Model;
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.ServerEvent;

using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Enums.AdlEventModel;

namespace BL.Parsing
{
    [Serializable]
    public class MobileApplicationStatusServerEvent : ServerEventBase, IMobileApplicationStatusServerEvent
    {
        /// <summary>
        /// Fixed type tag: every instance reports the application-status type, whatever its
        /// properties hold.
        /// </summary>
        public override ServerEventTypesEnum EventType { get => ServerEventTypesEnum.ApplicationStatus; }

        IMobileApplicationStatus applicationStatus;
        public IMobileApplicationStatus ApplicationStatus
        {
            get => applicationStatus;
            set => applicationStatus = value;
        }

        List<IDevicePairedStatus> devicesStatus;
        public List<IDevicePairedStatus> DevicesStatus
        {
            get => devicesStatus;
            set => devicesStatus = value;
        }


        public IAlertMsg GetAlertMessage()
        {
            var msg = base.GetAlertMessage();

            // Each call resolves a specific event from the container, then tags it before
            // attaching it to the message.
            IEHCP_MOBILE_APPLICATION_STATUS specificEvent = IocManager.Instance.Resolve<IEHCP_MOBILE_APPLICATION_STATUS>();

            specificEvent.ehcpEvent = EHCP_EVENT.EHCP_MOBILE_APPLICATION_STATUS;
            msg.SpecificEvent = specificEvent;

            return msg;
        }
    }
}
