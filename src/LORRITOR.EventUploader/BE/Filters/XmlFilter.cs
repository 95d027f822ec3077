/*
 * Loads a per-subscriber list of event ids from an XML system parameter when constructed and keeps
 * them as filter rules. AllowSend returns true for every message and state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LORRITOR.EventUploader.Common;
using LORRITOR.EventUploader.Common.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.SystemParameters;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace LORRITOR.EventUploader.BE.Filters
{
    /// <summary>For future use</summary>
    public class XmlFilter : IFilter
    {
        #region members

        private const string CallerName = "EUP_XmlFilter";
        private const string XmlFilterDataKey = "XmlFilterData";

        private const string XmlElementItemName = "FilterEvent";
        private const string XmlAttributeIdName = "id";

        private const string DefaultXmlFilterData = "<FilterEvents></FilterEvents>";

        // cache
        private string _xmlFilterData;

        // rules
        private readonly List<int> _filterRules;

        private ISystemParametersManager _systemParametersManager;

        #endregion

        #region ctor

        public XmlFilter(int subscriberId)
        {
            try
            {
                // This is set before parsing because the XmlFilterData getter builds its parameter
                // key from SubscriberId.
                SubscriberId = subscriberId;

                // Every FilterEvent element at any depth under the root contributes its id
                // attribute, so a root holding one FilterEvent with id 5 yields the rule list [5].
                var filterEvents =
                    XDocument.Parse(XmlFilterData).Root.Descendants(XmlElementItemName).Select(item => new { EventId = int.Parse(item.Attribute(XmlAttributeIdName).Value) });

                _filterRules = filterEvents.Select(o => o.EventId).ToList();
            }
            catch (Exception e)
            {
                // Malformed XML, a FilterEvent without an id attribute, or an id that is not an
                // integer all surface as a FilterException carrying the original exception.
                throw new FilterException(string.Format("XmlFilter - XmlFilter - {0}", e.Message), e);
            }
        }

        #endregion

        #region prop

        private ISystemParametersManager SystemParametersManager
        {
            get
            {
                // Resolved from the IoC container on first use and reused afterwards.
                return _systemParametersManager ?? (_systemParametersManager = IocManager.Instance.Resolve<ISystemParametersManager>());
            }
        }

        private string XmlFilterData
        {
            get
            {
                if (string.IsNullOrEmpty(_xmlFilterData))
                {
                    // The default is stored first, so when the parameter is absent the filter
                    // parses an empty root and ends with no rules.
                    _xmlFilterData = DefaultXmlFilterData;

                    string xmlFilterData;

                    if (SystemParametersManager.Get(new SystemParameterKey(XmlFilterDataKey, CallerName, SubscriberId.ToString()), out xmlFilterData))
                    {
                        _xmlFilterData = xmlFilterData;
                    }
                }

                return _xmlFilterData;
            }
        }

        public int SubscriberId { get; set; }

        #endregion
        
        #region impl fun

        public bool AllowSend(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state)
        {
            return true;
        }

        #endregion
    }
}
