/*
 * Holds one parsed panel information record as a mutable bag of properties. The properties cover
 * account and panel identifiers, source file details, and configuration, production and version
 * sections. It also carries header attributes, mobile operators, dialing plans and destinations,
 * items, device type and batch identifiers. The constructor fills the attribute collection and the
 * three lists, so callers populate them in place, while the single-object sections stay null until
 * a caller assigns them.
 */
using BL.Parsing.PanelInformation;

namespace BL.Parsing.PanelInformation
{
    using System;
    using System.Collections.Generic;
    using WeR.Infrastructure.Interfaces.PanelInformation;
    using WeR.Infrastructure.Enums;
    using WeR.Infrastructure.Infrastructure.Ioc;

    public class PanelInformationRecords : IPanelInformationRecords
    {
        private string _account;
        private int _panelId;
        private uint _fileId;
        private string _fileName;
        private bool _isFirstTime;
        private IPanelInformationRecordPanelConfiguration _panelConfiguration;
        private IPanelInformationRecordPanelProductionInformation _panelProductionInformation;
        private IPanelInformationRecordPanelVersion _panelVersion;
        private IPanelInformationRecordHeaderAttributeCollection _panelAttributes;
        private List<IPanelInformationRecordMobileOperator> _mobileOperators;
        private List<IPanelInformationRecordDialingPlanItemBase> _dialingPlans;
        private List<IPanelInformationRecordDialingDestination> _dialingDestinations;
        private IPanelInformationRecordItemCollection _items;
        private PanelDeviceTypes _panelDeviceType;
        private Guid _batchId;
        private int _batchIdentifier;

        public PanelInformationRecords()
        {
            PanelConfiguration = null;
            // Resolved through the IocManager container rather than constructed directly, so a
            // registration for this interface must exist before any record is created.
            PanelAttributes = IocManager.Instance.Resolve<IPanelInformationRecordHeaderAttributeCollection>();
            // The three lists start empty rather than null, so callers can add to them right after
            // construction without a null check.
            MobileOperators = new List<IPanelInformationRecordMobileOperator>();
            DialingPlans = new List<IPanelInformationRecordDialingPlanItemBase>();
            DialingDestinations = new List<IPanelInformationRecordDialingDestination>();
            // New records default to InteractiveIcon until a caller assigns another device type.
            PanelDeviceType = PanelDeviceTypes.InteractiveIcon;
            // Batch Guid and integer identifier start as Guid.Empty and 0 and are independent;
            // setting one does not change the other.
            BatchId = Guid.Empty;
            BatchIdentifier = 0;
        }
        
        public string Account
        {
            get { return _account; }
            set { _account = value; }
        }

        public int PanelId
        {
            get { return _panelId; }
            set { _panelId = value; }
        }

        public uint FileId
        {
            get { return _fileId; }
            set { _fileId = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public bool IsFirstTime
        {
            get { return _isFirstTime; }
            set { _isFirstTime = value; }
        }

        public IPanelInformationRecordPanelConfiguration PanelConfiguration
        {
            get { return _panelConfiguration; }
            set { _panelConfiguration = value; }
        }

        public IPanelInformationRecordPanelProductionInformation PanelProductionInformation
        {
            get { return _panelProductionInformation; }
            set { _panelProductionInformation = value; }
        }

        public IPanelInformationRecordPanelVersion PanelVersion
        {
            get { return _panelVersion; }
            set { _panelVersion = value; }
        }

        /// <summary>
        /// The private setter means only the constructor assigns this collection, so callers add
        /// attributes to the resolved instance instead of replacing it.
        /// </summary>
        public IPanelInformationRecordHeaderAttributeCollection PanelAttributes
        {
            get { return _panelAttributes; }
            private set { _panelAttributes = value; }
        }

        /// <summary>
        /// The getter returns the live list created in the constructor, so items a caller adds are
        /// visible to every other holder of this record.
        /// </summary>
        public List<IPanelInformationRecordMobileOperator> MobileOperators
        {
            get { return _mobileOperators; }
            private set { _mobileOperators = value; }
        }

        public List<IPanelInformationRecordDialingPlanItemBase> DialingPlans
        {
            get { return _dialingPlans; }
            private set { _dialingPlans = value; }
        }

        public List<IPanelInformationRecordDialingDestination> DialingDestinations
        {
            get { return _dialingDestinations; }
            private set { _dialingDestinations = value; }
        }

        /// <summary>
        /// Unlike the lists, Items gets no default and has a public setter. It stays null until
        /// assigned, as do PanelConfiguration, PanelProductionInformation and PanelVersion.
        /// </summary>
        public IPanelInformationRecordItemCollection Items
        {
            get { return _items; }
            set { _items = value; }
        }

        public PanelDeviceTypes PanelDeviceType
        {
            get { return _panelDeviceType; }
            set { _panelDeviceType = value; }
        }

        public Guid BatchId
        {
            get { return _batchId; }
            set { _batchId = value; }
        }

        public int BatchIdentifier
        {
            get { return _batchIdentifier; }
            set { _batchIdentifier = value; }
        }
    }
}
