/*
 * Turns the ASCII bytes of an uploaded panel information file into one IPanelInformationRecords
 * object, or into null when the file is older than what is already stored. ParseInternal strips
 * line breaks, and a single regex splits the text into a file name, a header and a body.
 * GetPanelInformationInstance reads the header first, because the account and panel id it resolves
 * are needed later. ParseItems then cuts the body into {type:data} items. Configuration, dialing,
 * dial plan and mobile operator items fill record properties, while device items are matched
 * against the panel's stored devices. Registered post-parsing extensions run last on the finished
 * record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LORRITOR.Zeus.Core.Model.Enums;
// using WeR.Infrastructure.Attribute; -- no type of it is used, and a WeR.Infrastructure.Attribute namespace would hide System.Attribute in every WeR.Infrastructure.* file
using WeR.Infrastructure.Collections.Panel.Adl;
using WeR.Infrastructure.Devices;
using WeR.Infrastructure.Entites.ADL;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.ConfigurationFileCreation;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Notifies;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Interfaces.PanelInformation.Ext;
using WeR.Infrastructure.Interfaces.Rules;
using WeR.Infrastructure.Panel;
using WeR.Infrastructure.Panel.Adl;
using WeR.Infrastructure.States;

namespace BL.Parsing.PanelInformation
{
    public class PanelInformationRecordsParserByteArray : PanelInformationRecordsParserBase<PanelInformationRecordsRawDataByte>
    {
        /// <summary>
        /// Groups: fileName is everything after "PUT " up to the last ".dat" that still lets the
        /// rest match. dataHeader runs lazily from "EHCI" to the first "INF" followed by eight word
        /// characters. dataBody runs greedily to the last "CRC". Singleline lets '.' cross
        /// newlines, although ParseInternal has already removed them.
        /// </summary>
        private const string Pattern = "PUT (?<fileName>.*\\.dat).*EHCI(?<dataHeader>.*?)INF(?<infLength>\\w{8})(?<dataBody>.*)CRC";

        /// <summary>
        /// Compiled once and shared by all instances. Regex instances are safe for concurrent
        /// matching, so the static field needs no locking.
        /// </summary>
        private static readonly Regex DataRegex = new Regex(Pattern,
                                                            RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// Maps the hex-decoded SensorGroupAndActivityType code of an activity sensor to its
        /// activity type. For example, the attribute "15" decodes to 21, which maps to ACTVT_RFID.
        /// Codes missing from the map make GetActivityTypeFromAttributeForItemType throw.
        /// </summary>
        private readonly Dictionary<int, ActvtTypes> _activityTypesActivitySensor;
        /// <summary>
        /// Maps the hex-decoded ButtonType code of an SOS and safety button to its activity type.
        /// For example, "0A" decodes to 10, which maps to ACTVT_PANIC. Only code 0 appears in both
        /// this map and the activity sensor map.
        /// </summary>
        private readonly Dictionary<int, ActvtTypes> _activityTypesSosAndSafety;
        /// <summary>
        /// Receives the existing and newly created devices so that labels for the new ones can be
        /// set before they get identifiers.
        /// </summary>
        private readonly IDeviceNameHandler          _deviceNameHandler;
        /// <summary>
        /// Placeholder written in place of commas that belong inside a dialing destination value.
        /// Without it, splitting the item on ',' would cut that value in two.
        /// RemoveCommaInValueToken turns it back into ',' for the fields that take it.
        /// </summary>
        private readonly string                      CommaInFieldToken = "^CommaToken^";

        #region Ctor

        /// <summary>
        /// All collaborators except the device name handler go to the base class. The two activity
        /// type maps are built once per instance here and never change afterwards.
        /// </summary>
        public PanelInformationRecordsParserByteArray(IPanelsDataManagerAdl               panelsDataManagerAdl,
                                                      IAdlPanelHandler                    adlPanelHandler,
                                                      IDevicesDataManagerAdl              devicesDataManager,
                                                      IStatesDataManager                  statesDataManager,
                                                      INotifyPanelMessageArrivedHandler   notifyPanelMessageArrivedHandler,
                                                      IDeviceNameHandler                  deviceNameHandler,
                                                      IBatchFileManager                   batchFileManager)
            : base(panelsDataManagerAdl, adlPanelHandler, devicesDataManager, statesDataManager, notifyPanelMessageArrivedHandler, batchFileManager)
        {
            this._deviceNameHandler = deviceNameHandler;

            this._activityTypesActivitySensor = new Dictionary<int, ActvtTypes>
                {
                    { 0, ActvtTypes.ACTVT_MAIN },
                    { 1, ActvtTypes.ACTVT_ALTERNATE },
                    { 2, ActvtTypes.ACTVT_TECH },
                    { 3, ActvtTypes.ACTVT_SILVER },
                    { 4, ActvtTypes.ACTVT_GOLD },
                    { 5, ActvtTypes.ACTVT_ALARM_VERIFY },
                    { 6, ActvtTypes.ACTVT_PREVENTION },
                    { 7, ActvtTypes.ACTVT_MEDICAL },
                    { 21, ActvtTypes.ACTVT_RFID },
                };

            this._activityTypesSosAndSafety = new Dictionary<int, ActvtTypes>
                {
                    { 0, ActvtTypes.ACTVT_MAIN },
                    { 8, ActvtTypes.ACTVT_FIRE },
                    { 9, ActvtTypes.ACTVT_AUX_MEDICAL },
                    { 10, ActvtTypes.ACTVT_PANIC },
                    { 11, ActvtTypes.ACTVT_PERS_EMERG },
                    { 12, ActvtTypes.ACTVT_CALLBACK },
                    { 13, ActvtTypes.ACTVT_TECH_CALLBACK },
                    { 14, ActvtTypes.ACTVT_REMOTE_KEY },
                    { 15, ActvtTypes.ACTVT_SOS }
                };
        }

        #endregion Ctor

        /// <summary>
        /// Entry point used by the base class. It throws BaseServerException when the text does not
        /// fit the pattern. It returns null, without parsing the body or running extensions, when
        /// the header names a file id that is not newer than the stored one.
        /// </summary>
        protected override IPanelInformationRecords ParseInternal(PanelInformationRecordsRawDataByte rawData)
        {
            // Removes CRLF, lone CR and lone LF. A value that wraps across lines in the upload is
            // therefore joined back into one line before matching.
            string rawString = Regex.Replace(GetStringFromRawData(rawData), @"\r\n?|\n", "");

            var match = DataRegex.Match(rawString);

            // A failed match means no part of the file can be trusted, so parsing stops with an
            // exception carrying the pattern.
            if (!match.Success)
            {
                throw new BaseServerException("Unable to parse data by pattern") { AdditionalDetails = $@"Unable to parse data by pattern: {Pattern}" };
            }

            // The header must be handled before the body. It resolves the panel id and account
            // that ParseItems uses to load the panel's existing devices.
            var panelInformationRecord = GetPanelInformationInstance(match.Groups["fileName"].Value,
                                                                     match.Groups["dataHeader"].Value);

            // Null here means the file was stale, so the body is skipped and the caller gets null
            // back.
            if (panelInformationRecord != null)
            {
                ParseItems(panelInformationRecord, match.Groups["dataBody"].Value);
                HandlePostParsingActions(panelInformationRecord);
            }

            return panelInformationRecord;
        }

        /// <summary>
        /// Builds the record shell from the header. The steps are: parse the attributes, read the
        /// account and device info, notify that a message arrived, resolve the panel, and reject
        /// files whose id is not above the stored one. After that it copies the batch, the header
        /// attributes, the production data and the version into the record. The arrival
        /// notification fires before the panel lookup and the file id check. It is therefore sent
        /// even for unknown panels and stale files.
        /// </summary>
        private IPanelInformationRecords GetPanelInformationInstance(string fileName, string header)
        {
            var attributeCollection = FileHeaderAttributeCollection.GetNewInstance();
            attributeCollection.ParseFromHeaderString(header);

            // A null subset appears to mean no filter. When no header attribute carries a value at
            // all, the header is treated as unreadable.
            if (!attributeCollection.FilterAttributesSubsetWithValues(null).Any())
            {
                throw new BaseServerException("Unable to parse data by pattern")
                      {
                          AdditionalDetails = $@"Unable to parse header data: {header}"
                      };
            }

            // Only the first AccountId value is used. Indexing [0] throws when the attribute has
            // no values.
            var account        = attributeCollection.GetValuesFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.AccountId)[0];
            // DevInfo is multi-valued. Element 0 is the panel device type in decimal, and element
            // 1 is the service package in hex. For example, "1A" gives package 26.
            var deviceTypeAttr = attributeCollection.GetValuesFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.DevInfo);
            var deviceType     = ParsePanelDeviceTypeFromHeaderValue(deviceTypeAttr[0]);
            // The result is cast to PanelServicePackages without a range check, so an unknown
            // number still becomes an enum value.
            var packageType    = int.Parse(deviceTypeAttr[1], NumberStyles.AllowHexSpecifier);

            // The core information object is filled with just account, package and device type,
            // which is all the arrival notification is given.
            var corePanelInformation = IocManager.Instance.Resolve<ICorePanelInformation>();
            corePanelInformation.Account                = account;
            corePanelInformation.PanelServicePackage    = (PanelServicePackages)packageType;
            corePanelInformation.DeviceType             = deviceType;

            NotifyPanelMessageArrivedHandler.NotifyPanelMessageArrived(corePanelInformation);

            // Panels are looked up by the account string from the header. A missing panel aborts
            // the parse.
            var panelId = PanelsDataManagerAdl.GetPanelIdByAccountIdentifier(account);
            if (!panelId.HasValue)
            {
                throw new BaseServerException("Panel not found")
                      {
                          AdditionalDetails = $@"Panel not found by account: {account}"
                      };
            }

            var fileIdStr = attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.FileId);
            uint fileId;
            // The file id is hexadecimal and unsigned. For example, "0000001F" parses to 31, and
            // "FFFFFFFF" fits because the type is uint.
            if (!uint.TryParse(fileIdStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out fileId))
            {
                throw new BaseServerException("Unable to parse data by pattern")
                      {
                          AdditionalDetails = $@"Unable to parse file Id: {fileIdStr}"
                      };
            }
            
            // A stored id equal to or above the new one marks the upload as a repeat or an older
            // file. It is logged and dropped by returning null. With a stored id of 31, a new id
            // of 31 is ignored and 32 is accepted.
            var currentFileId = DevicesDataManager.GetCurrentPanelInformationRecordId(panelId.Value);
            if (currentFileId != null && currentFileId >= fileId) 
            {
                Logger.ErrorWithoutException(nameof(GetPanelInformationInstance), panelId.Value, $"File id is not latest. File will be ignored. New file id=:{fileId}. Current file id:{currentFileId}");
                return null;
            }

            var panelInformationRecords = IocManager.Instance.Resolve<IPanelInformationRecords>();
            panelInformationRecords.FileName            = fileName;
            panelInformationRecords.Account             = account;
            panelInformationRecords.PanelId             = panelId.Value;
            panelInformationRecords.FileId              = fileId;
            // A panel with no stored file id is receiving its first file. Later steps can read
            // this flag to treat the upload as an initial load.
            panelInformationRecords.IsFirstTime         = currentFileId == null;
            
            // The batch is filled before the attribute copy. It reads from the same header
            // collection and does not depend on PanelAttributes.
            FillBatchData(panelInformationRecords, attributeCollection);

            // Only attributes that actually carry a value are copied. AddOrUpdate keeps the last
            // value when the same key comes again.
            foreach (var item in attributeCollection.Where(o => o.Value.HasValue))
            {
                panelInformationRecords.PanelAttributes.AddOrUpdate(item.Key, item.Value.Value);
            }

            // Production information can be null when the header carries none of its attributes.
            // The panel version object is always created.
            panelInformationRecords.PanelProductionInformation  = ParsePanelProductionInformation(attributeCollection);
            panelInformationRecords.PanelVersion                = ParsePanelVersion(attributeCollection);

            return panelInformationRecords;
        }

        /// <summary>
        /// Stores both the header batch number and the batch id resolved from it. A header without
        /// a batch attribute stores 0 and resolves whatever the batch manager returns for 0.
        /// </summary>
        private void FillBatchData(IPanelInformationRecords panelInformationRecords, FileHeaderAttributeCollection attributeCollection)
        {
            var value = TryGetBatchIdFromHeader(attributeCollection);
            panelInformationRecords.BatchIdentifier = value;
            panelInformationRecords.BatchId = BatchFileManager.GetBatchIdByDbIdentifier(value);
        }

        private int TryGetBatchIdFromHeader(FileHeaderAttributeCollection attributeCollection)
        {
            var strValue = attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.BatchId);
            // An absent or empty batch attribute is read as 0 rather than failing the parse.
            if (string.IsNullOrEmpty(strValue)) return 0;
            return ParseIntFromHex(strValue);
        }

        /// <summary>
        /// Returns null when none of the ten production attributes has a value. Once any of them
        /// has a value, all ten are parsed, so each must then hold a parsable value or the whole
        /// parse throws. Every field is hexadecimal except the year, which is decimal, and the
        /// serial number, which is kept as text.
        /// </summary>
        private IPanelInformationRecordPanelProductionInformation ParsePanelProductionInformation(FileHeaderAttributeCollection attributeCollection)
        {
            var requiedAttributes = new List<PanelInformationRecordsFileHeaderAttributeTypeEnum> {
                PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdPcbVersion, PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdBomVersion,
                PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdRadioFrequency, PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdLine,
                PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdWeek, PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdYear,
                PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdSupportInfo, PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdA2dVersion,
                PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdDigRevision, PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdSerialNumber
            };

            if (!attributeCollection.FilterAttributesSubsetWithValues(requiedAttributes).Any())
            {
                return null;
            }

            var result = IocManager.Instance.Resolve<IPanelInformationRecordPanelProductionInformation>();
            result.Pcb              = ParseIntFromHex(attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdPcbVersion));
            result.Bom              = ParseIntFromHex(attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdBomVersion));
            result.RadioFrequency   = ParseLongFromHex(attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdRadioFrequency));
            result.ProductionLine   = ParseIntFromHex(attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdLine));
            result.ProductionWeek   = ParseIntFromHex(attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdWeek));

            //Note [25/10/2018] The Year attribute is a partial year string (example 18, instead of 2018), the recomended solution is to get the first 2 digits from the current year
            var lastTwoDigitsOfproductionYear = int.Parse(attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdYear));
            // Integer division keeps the century digits of the server clock. The two-digit year is
            // then padded with D2 and appended. For example, a century prefix of 20 and a header
            // value of 5 give "20" + "05" = 2005.
            var firstTwoDigitsOfProductionYear = DateTime.Now.Year / 100;
            result.ProductionYear = int.Parse(string.Format($"{firstTwoDigitsOfProductionYear}{lastTwoDigitsOfproductionYear:D2}"));

            // The hex value is cast to SupportIndicators without a range check, so unknown bits or
            // codes pass through unchanged.
            result.SupportIndication    = (SupportIndicators)ParseIntFromHex(attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdSupportInfo));
            result.HardwareA2DVersion   = ParseIntFromHex(attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdA2dVersion));
            result.HardwareDigitalRevision = ParseIntFromHex(attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdDigRevision));
            // The serial number stays a string because it is an identifier, not a number.
            result.SerialNumber         = attributeCollection.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.ProdSerialNumber);

            return result;
        }

        /// <summary>
        /// Reads up to four decimal parts of the PanelVersion attribute in the order major, minor,
        /// micro and memory map. A missing or non-numeric part leaves that property at the value
        /// the resolved object starts with. For example, the values "3", "1" and "x" set Major 3
        /// and Minor 1 and leave Micro and MemoryMap untouched.
        /// </summary>
        private IPanelInformationRecordPanelVersion ParsePanelVersion(FileHeaderAttributeCollection attributeCollection)
        {
            var panelVersionValues = attributeCollection.GetValuesFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.PanelVersion);

            var result = IocManager.Instance.Resolve<IPanelInformationRecordPanelVersion>();

            var tempValue = 0;

            // tempValue is reused by each TryParse. It is only assigned to a property inside the
            // branch where the parse succeeded.
            if (panelVersionValues.Count > 0 && int.TryParse(panelVersionValues[0], out tempValue))
            {
                result.Major = tempValue;
            }

            if (panelVersionValues.Count > 1 && int.TryParse(panelVersionValues[1], out tempValue))
            {
                result.Minor = tempValue;
            }

            if (panelVersionValues.Count > 2 && int.TryParse(panelVersionValues[2], out tempValue))
            {
                result.Micro = tempValue;
            }

            if (panelVersionValues.Count > 3 && int.TryParse(panelVersionValues[3], out tempValue))
            {
                result.MemoryMap = tempValue;
            }

            return result;
        }

        /// <summary>
        /// The header value is decimal, not hex. It must also be a defined PanelDeviceTypes member,
        /// otherwise the parse throws.
        /// </summary>
        private PanelDeviceTypes ParsePanelDeviceTypeFromHeaderValue(string headerValue)
        {
            int tempInt;
            if (int.TryParse(headerValue, out tempInt) && Enum.IsDefined(typeof(PanelDeviceTypes), tempInt))
            {
                return (PanelDeviceTypes)tempInt;
            }

            throw new BaseServerException("Unable to parse Panel Device Type") { AdditionalDetails = $"Unable to parse Panel Device Type: {headerValue}" };
        }

        /// <summary>
        /// Decodes the raw bytes as 7-bit ASCII. With the standard ASCII encoding, any byte above
        /// 0x7F becomes '?'.
        /// </summary>
        private string GetStringFromRawData(PanelInformationRecordsRawDataByte rawData)
        {
            return Encoding.ASCII.GetString(rawData.Data);
        }

        /// <summary>
        /// Builds the record's items from the body. It loads the panel's stored devices once and
        /// routes each {type:data} piece to a non-device parser or to device matching. Next it sets
        /// labels for new devices, gives new devices identifiers, and splits stored devices into
        /// those to delete and item devices to update. It then links device associations and copies
        /// communication module settings from the header onto the panel configuration. The order
        /// matters: labels need identifiers still empty to spot new devices, and associations need
        /// Items and ToUpdate in place.
        /// </summary>
        private void ParseItems(IPanelInformationRecords panelInformationRecords, string body)
        {
            // An empty filter fetches the panel's devices. The list is used both for matching
            // incoming items and for finding devices no longer reported.
            var devices            = AdlPanelHandler.GetDevices(panelInformationRecords.Account, panelInformationRecords.PanelId, new AdlDevicesFilter()).ToList();
            var itemCollection     = IocManager.Instance.Resolve<IPanelInformationRecordItemCollection>();

            // Braces only delimit items, so "{1:...}{2:...}" yields two pieces. RemoveEmptyEntries
            // drops the empty strings between "}{" and at the ends.
            foreach (var o in body.Split(new[] { '{', '}' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each piece must have exactly one type and one data part around ':'. An item with
                // empty data or a ':' inside its data throws and aborts the whole parse.
                var itemTypeAndData = SplitItemTypeAndItemData(o);

                // The type code is hex. Codes with no PanelInformationRecordAllItemTypeEnum member
                // are logged and skipped instead of failing the file.
                var itemType = GetItemType(itemTypeAndData[0]);
                if (itemType == null)
                {
                    Logger.ErrorWithoutException(nameof(ParseItems), $@"Unknown item type: {itemTypeAndData[0]}. RawData: {itemTypeAndData[1]}. Item will be ignored");
                    continue;
                }

                // Item types with a device type are panel devices. The rest, such as configuration
                // and dialing data, go to ParseItemNonDevice, which throws for any such type it
                // has no case for.
                var deviceType = itemType.Value.ToDeviceTypeEnum();

                if (deviceType == null)
                {
                    ParseItemNonDevice(panelInformationRecords, itemType.Value, itemTypeAndData[1]);
                    continue;
                }

                // A null result means the device could not be matched or built, for example
                // because of an undefined hardware type. That item is then left out of the
                // collection.
                var currentItem = ParseItemDevice(devices, deviceType.Value, itemTypeAndData[1]);

                if (currentItem != null)
                {
                    itemCollection.Add(currentItem);
                }
            }

            // Must run before SetDeviceIdentifiersToNewDevicesAndSaveIds. New devices are
            // recognised only by their still-empty DeviceIdentifier.
            SetDeviceLabels(itemCollection, devices, panelInformationRecords.PanelId, panelInformationRecords.Account);

            // After this call every item's device has a non-empty identifier. The set comparison
            // below relies on that.
            SetDeviceIdentifiersToNewDevicesAndSaveIds(itemCollection);

            // Devices that are stored but absent from this file are found by identifier. An item
            // matched to a stored device keeps that device's identifier, so it is not scheduled
            // for deletion.
            var itemDeviceIDs = itemCollection.Select(o => o.Device.DeviceIdentifier).ToList();
            var allDbIdentifiers = devices.Select(o => o.DeviceIdentifier).ToList();
            // Walks backwards so that RemoveAt does not shift indexes that are still to be
            // visited. Only stored identifiers missing from the file remain.
            for (var index = allDbIdentifiers.Count - 1; index >= 0; index--)
            {
                if (itemDeviceIDs.Contains(allDbIdentifiers[index])) allDbIdentifiers.RemoveAt(index);
            }

            // These are stored devices the panel no longer reports.
            itemCollection.ToDelete = devices.Where(o => allDbIdentifiers.Contains(o.DeviceIdentifier)).ToList();

            // These are item devices whose identifier is not scheduled for deletion. Newly created
            // devices are included because their fresh GUIDs never match a stored identifier.
            itemCollection.ToUpdate = itemCollection.Where(o => !itemCollection.ToDelete.Select(td => td.DeviceIdentifier).Contains(o.Device.DeviceIdentifier))
                .Select(o => o.Device).ToList();

            panelInformationRecords.Items = itemCollection;

            // Reads Items and ToUpdate, so it must follow the assignment above.
            HandleDeviceAssociations(panelInformationRecords);

            // PanelConfiguration exists only when the body had a configuration item. The header
            // module values are applied on top of what that item set.
            if(panelInformationRecords.PanelConfiguration != null)
            {
                PanelCommunicationModuleTypes communicationModules;
                if(TryParsePanelCommunicationModuleType(panelInformationRecords,
                                                        PanelInformationRecordsFileHeaderAttributeTypeEnum.OnboardCommunicationModules,
                                                        out communicationModules))
                {
                    panelInformationRecords.PanelConfiguration.CommunicationModules.OnboardCommunicationModules = communicationModules;
                }

                if(TryParsePanelCommunicationModuleType(panelInformationRecords,
                                                        PanelInformationRecordsFileHeaderAttributeTypeEnum.EnabledCommunicationModules,
                                                        out communicationModules))
                {
                    panelInformationRecords.PanelConfiguration.CommunicationModules.EnabledCommunicationModules = communicationModules;
                }
            }

            // The panel is classed as LTE whenever the header carried an
            // OnboardCommunicationModules attribute with a value, whatever that value is.
            // Otherwise it is GSM.
            panelInformationRecords.PanelDeviceType = panelInformationRecords.PanelAttributes.Any(o => o.Key == PanelInformationRecordsFileHeaderAttributeTypeEnum.OnboardCommunicationModules)
                                                         ? PanelDeviceTypes.LTE
                                                         : PanelDeviceTypes.GSM;
        }

        /// <summary>
        /// Reads a header attribute as a decimal PanelCommunicationModuleTypes value. Returns false
        /// when the attribute is absent or not numeric. The number is cast without a range check.
        /// </summary>
        private bool TryParsePanelCommunicationModuleType(IPanelInformationRecords               panelInformationRecords,
                                                          PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType,
                                                          out PanelCommunicationModuleTypes communicationModule)
        {
            // The out value must be assigned on every path. It defaults to GSM, which callers see
            // only when false is returned.
            communicationModule = PanelCommunicationModuleTypes.GSM;
            string attrVal;
            int tempInt;
            if (panelInformationRecords.PanelAttributes.TryGetValue(attributeType, out attrVal))
            {
                if (int.TryParse(attrVal, out tempInt))
                {
                    communicationModule = (PanelCommunicationModuleTypes) tempInt;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs every registered post-parsing extension on the finished record, in the order the
        /// container returns them. This happens only for records that were not dropped as stale.
        /// </summary>
        private void HandlePostParsingActions(IPanelInformationRecords panelInformationRecords)
        {
            var postParsingActions = IocManager.Instance.ResolveAll<IPanelInformationRecordsPostParsingActionExt>();
            foreach (var currentPostParsingAction in postParsingActions)
            {
                currentPostParsingAction.Handle(panelInformationRecords);
            }
        }

        /// <summary>
        /// Rebuilds the read-only associations of each device to update from its
        /// ScaipDeviceAssociation attribute. The value is a hex DeviceId of another peripheral
        /// device in the same file. For example, "1A" links to the peripheral with DeviceId 26.
        /// Values that cannot be parsed and targets that cannot be found are logged with the
        /// account, panel and file id and skipped. Zero or negative ids mean no association.
        /// </summary>
        private void HandleDeviceAssociations(IPanelInformationRecords panelInformationRecords)
        {
            var itemCollection = panelInformationRecords.Items;
            foreach (var deviceAdl in itemCollection.ToUpdate)
            {
                // Associations are cleared first so that links no longer reported by the panel
                // disappear, including on devices without the attribute.
                deviceAdl.DeviceAssociations.Clear();

                // Devices without the attribute keep the empty association list from the line
                // above.
                if (deviceAdl.DeviceAttributes.All(o => o.Key != PanelInformationRecordAttributeTypeEnum.ScaipDeviceAssociation))
                    continue;

                var valueString = deviceAdl.DeviceAttributes[PanelInformationRecordAttributeTypeEnum.ScaipDeviceAssociation];

                int associatedDeviceId;
                // The value is hex and read with the invariant culture, so "001A" gives 26.
                if (!int.TryParse(valueString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out associatedDeviceId))
                {
                    var logMessageBuilder = new StringBuilder();
                    logMessageBuilder.AppendLine($"Account Id: {panelInformationRecords.Account}. Panel Id: {panelInformationRecords.PanelId}. File Id: {panelInformationRecords.FileId}");
                    logMessageBuilder.AppendLine($"Associated device Id could not be parsed.");
                    logMessageBuilder.AppendLine($"Value: {valueString}.  ");
                    logMessageBuilder.AppendLine($@"Parent Device: {GetDeviceToLogString(deviceAdl)}.  ");

                    Logger.ErrorWithoutException(nameof(HandleDeviceAssociations), logMessageBuilder.ToString(), panelInformationRecords.Account, panelInformationRecords.PanelId, panelInformationRecords.FileId);
                    continue;
                }

                // A zero or negative id means the device has no associated device, which is not an
                // error.
                if (associatedDeviceId <= 0)
                {
                    continue;
                }

                // Only peripheral devices from this same file are candidates. The device itself is
                // excluded so that it cannot link to itself.
                var associatedDevice =
                    itemCollection.ToUpdate.FirstOrDefault(o => o.DeviceFamily == (int)TableTypesEnum.PERIPHERAL_DEVICE
                                                                         && o.DeviceId     == associatedDeviceId
                                                                         && o != deviceAdl);
                if (associatedDevice == null)
                {
                    var logMessageBuilder = new StringBuilder();
                    logMessageBuilder.AppendLine($"Account Id: {panelInformationRecords.Account}. Panel Id: {panelInformationRecords.PanelId}. File Id: {panelInformationRecords.FileId}");
                    logMessageBuilder.AppendLine($"Associated device not found.");
                    logMessageBuilder.AppendLine($"Associated device Id: {associatedDeviceId}.  ");
                    logMessageBuilder.AppendLine($@"Parent Device: {GetDeviceToLogString(deviceAdl)}.  ");

                    Logger.ErrorWithoutException(nameof(HandleDeviceAssociations), logMessageBuilder.ToString(), panelInformationRecords.Account, panelInformationRecords.PanelId, panelInformationRecords.FileId);
                    continue;
                }

                // The association is added as ReadOnly.
                deviceAdl.DeviceAssociations.AddAssociation(associatedDevice, DeviceAssociationTypes.ReadOnly);
            }
        }

        /// <summary>
        /// Builds a one-line summary of a device for log messages, joining serial, family,
        /// identifier, activity type and device id.
        /// </summary>
        private string GetDeviceToLogString(IDeviceAdl device)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat($"Serial: {device.Serial}.");
            stringBuilder.AppendFormat($"DeviceFamily: {device.DeviceFamily}.");
            stringBuilder.AppendFormat($"DeviceIdentifier: {device.DeviceIdentifier}.");
            stringBuilder.AppendFormat($"ActivityType: {device.ActivityType}.");
            stringBuilder.AppendFormat($"DeviceId: {device.DeviceId}.");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Gives each item whose device has no identifier a new GUID string. The GUID is also
        /// recorded in NewDeviceIdentifiers, so later steps can tell created devices apart from
        /// updated ones.
        /// </summary>
        private void SetDeviceIdentifiersToNewDevicesAndSaveIds(IPanelInformationRecordItemCollection itemCollection)
        {
            foreach (var itemToCreate in itemCollection.Where(o => string.IsNullOrEmpty(o.Device.DeviceIdentifier)))
            {
                var deviceIdentifier = Guid.NewGuid();
                var deviceIdetifierStr = deviceIdentifier.ToString();
                itemToCreate.Device.DeviceIdentifier = deviceIdetifierStr;

                itemCollection.NewDeviceIdentifiers.Add(deviceIdetifierStr);
            }
        }

        /// <summary>
        /// Passes the stored devices and the still-unidentified item devices to the name handler.
        /// The labels of new devices can then be set with the existing ones in view.
        /// </summary>
        private void SetDeviceLabels(IPanelInformationRecordItemCollection itemCollection, List<IDeviceAdl> existingDevices, int panelId, string account)
        {
            // An empty DeviceIdentifier marks a device created during this parse. This check only
            // works while identifiers have not yet been assigned.
            var newDevices = itemCollection.Where(o => string.IsNullOrEmpty(o.Device.DeviceIdentifier)).Select(o => o.Device).ToList();
            _deviceNameHandler.SetDeviceLabels(account, existingDevices, newDevices);
        }

        /// <summary>
        /// Reads a comma-separated list of hex type=value pairs into a panel configuration.
        /// Undefined types are kept in the additional collection under their raw text and logged.
        /// Defined types outside the handled set are kept there under their enum key. Only handled
        /// types are parsed into typed properties, and their values must be hex.
        /// </summary>
        private IPanelInformationRecordPanelConfiguration ParsePanelConfiguration(string itemRaw, PanelInformationRecordPanelConfigurationAttributeCollection additionalAttributesCollection)
        {
            var result = IocManager.Instance.Resolve<IPanelInformationRecordPanelConfiguration>();
            foreach (var o in itemRaw.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Empty values are allowed here, so "5=" splits into "5" and "". Unhandled
                // attributes can then be stored with an empty value.
                var attrsDetails = SplitSingleAttrbiute(o, true);

                var attrValueStr = attrsDetails[1];
                var attrTypeStr = attrsDetails[0];

                var attrTypeInt = ParseIntFromHex(attrTypeStr);

                // Enum.IsDefined on the decoded number checks for a real member. An unknown code
                // such as "7F" (127) is stored as text instead of being rejected.
                if (!Enum.IsDefined(typeof(PanelInformationRecordPanelConfigurationAttributeTypeEnum), attrTypeInt))
                {
                    additionalAttributesCollection.AddAttribute(attrTypeStr, attrValueStr);
                    Logger.Warn(nameof(ParsePanelConfiguration), $"Unknown panel configuration attribute: {attrTypeInt}. Will be ignored");
                    continue;
                }

                var handledAttributes = PanelInformationRecordPanelConfigurationAttributeTypeEnumHelper.GetHandledPanelConfigurationAttributes();

                // Going through the decimal string turns the checked number into its enum member.
                var attrType = (PanelInformationRecordPanelConfigurationAttributeTypeEnum)Enum.Parse(typeof(PanelInformationRecordPanelConfigurationAttributeTypeEnum), attrTypeInt.ToString());
                if (!handledAttributes.Contains(attrType))
                {
                    additionalAttributesCollection.AddAttribute(attrType, attrValueStr);
                    continue;
                }

                // Parsed only for handled attributes, so an empty value for one of these throws.
                var attrValueInt = ParseIntFromHex(attrValueStr);

                switch (attrType)
                {
                    case PanelInformationRecordPanelConfigurationAttributeTypeEnum.AiActActivityInterval:
                        result.ActivityReportIntervalMinutes = attrValueInt;
                        break;

                    case PanelInformationRecordPanelConfigurationAttributeTypeEnum.AiNoaActivityInterval:
                        result.NoActivityReportInterval = attrValueInt;
                        break;

                    case PanelInformationRecordPanelConfigurationAttributeTypeEnum.PeriodicTestInterval:
                        {
                            // 0xFFFF is 65535. The interval is left unset when the panel reports
                            // that value.
                            var maxValueForSupervisionTime = ParseIntFromHex("FFFF");
                            if(attrValueInt == maxValueForSupervisionTime)
                            {
                                // 0xFFFF meant infinity/disabled
                                break;
                            }

                            result.PeriodicTestPeriod = attrValueInt;
                        }
                        break;

                    case PanelInformationRecordPanelConfigurationAttributeTypeEnum.TfcfOperMode:
                        // Mode 0 is stored as true, and any other mode as false.
                        result.ClearPossibleFallFromSameActivityType = attrValueInt == 0;
                        break;

                    case PanelInformationRecordPanelConfigurationAttributeTypeEnum.GSMCommEnb:
                        // GSM and LTE are each switched on only by a value of exactly 1. Any other
                        // value switches them off.
                        result.CommunicationModules.SetActiveCommunicationsForPanel(PanelCommunicationModuleTypes.GSM, attrValueInt == 1);
                        break;

                    case PanelInformationRecordPanelConfigurationAttributeTypeEnum.LTECommEnb:
                        result.CommunicationModules.SetActiveCommunicationsForPanel(PanelCommunicationModuleTypes.LTE, attrValueInt == 1);
                        break;

                    default:
                        Logger.Warn(nameof(ParsePanelConfiguration), $"Unhandled panel configuration attribute: {attrType.ToString()}. Will be ignored");
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Sends a non-device item to its parser. A configuration item replaces any earlier one.
        /// Dialing destinations, dial plans and mobile operators are appended in file order, with
        /// null results skipped. Any other non-device item type throws.
        /// </summary>
        private void ParseItemNonDevice(IPanelInformationRecords panelInformationRecords,
                                        PanelInformationRecordAllItemTypeEnum recordType,
                                        string itemDataRaw)
        {
            switch (recordType)
            {
                case PanelInformationRecordAllItemTypeEnum.PanelConfiguration:
                    // Configuration attributes the parser does not handle are kept in the record's
                    // additional attribute collection instead of being lost.
                    panelInformationRecords.PanelConfiguration = ParsePanelConfiguration(itemDataRaw, panelInformationRecords.PanelAttributes.AdditionalAttributeCollection);
                    break;
                case PanelInformationRecordAllItemTypeEnum.DialingDestination:
                    {
                        var dialingDestination = ParseDialingDestination(itemDataRaw);
                        if (dialingDestination != null)
                        {
                            panelInformationRecords.DialingDestinations.Add(dialingDestination);
                        }
                    }
                    break;
                case PanelInformationRecordAllItemTypeEnum.DialPlan:
                    {
                        var dialingPlan = ParseDialPlan(itemDataRaw);
                        if (dialingPlan != null)
                        {
                            panelInformationRecords.DialingPlans.Add(dialingPlan);
                        }
                    }
                    break;
                case PanelInformationRecordAllItemTypeEnum.MobileOperator:
                    {
                        var mobileOperator = ParseMobileOperator(itemDataRaw);
                        if (mobileOperator != null)
                        {
                            panelInformationRecords.MobileOperators.Add(mobileOperator);
                        }
                    }
                    break;
                default:
                    // Reaching here means an item type has no device type and no case above, so
                    // the whole parse fails.
                    throw new ArgumentOutOfRangeException(nameof(recordType), recordType, null);
            }
        }

        /// <summary>
        /// Reads a dialing destination from hex type=value pairs. Commas inside values are
        /// protected first. Enum-typed fields go through hex-to-decimal text and Enum.Parse, and
        /// Address and EmergencyNumber get their commas restored. Undefined or unhandled types are
        /// logged and skipped.
        /// </summary>
        private IPanelInformationRecordDialingDestination ParseDialingDestination(string itemDataRaw)
        {
            var result = IocManager.Instance.Resolve<IPanelInformationRecordDialingDestination>();

            // Must happen before the split on ','. Otherwise an address such as "a,b" would become
            // two attribute pieces and the second would fail to split on '='.
            itemDataRaw = ReplaceCommaInValueWithToken(itemDataRaw);

            foreach (var o in itemDataRaw.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var attrsDetails = SplitSingleAttrbiute(o, true);
                var attrValueStr = attrsDetails[1];
                var attrTypeStr = attrsDetails[0];

                var attrTypeInt = ParseIntFromHex(attrTypeStr);

                PanelInformationRecordDialingDestinationAttributeTypeEnum attrType;

                // Enum.TryParse also accepts a numeric string that matches no member. Such codes
                // then reach the switch and are logged by its default branch.
                if (!Enum.TryParse(attrTypeInt.ToString(), out attrType))
                {
                    Logger.Warn(nameof(ParseDialingDestination), $"Unknown Dialing Destination attribute: {attrTypeInt}. Will be ignored");
                    continue;
                }

                switch (attrType)
                {
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.Id:
                        result.Id = ParseIntFromHex(attrValueStr);
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.DestinationType:
                        // ParseIntFromHexAsString turns hex into a decimal string so that
                        // Enum.Parse reads it as a number. For example, "0B" becomes "11".
                        result.DestinationType = (AdlConfigFileDialerDestinationTypeEnum)Enum.Parse(typeof(AdlConfigFileDialerDestinationTypeEnum), ParseIntFromHexAsString(attrValueStr));
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.Protocol:
                        result.Protocol = (AdlConfigFileDialerProtocolTypeEnum)Enum.Parse(typeof(AdlConfigFileDialerProtocolTypeEnum), ParseIntFromHexAsString(attrValueStr));
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.CommInterType:
                        result.CommunicationInterface = (AdlConfigFileDialerCommunicationInterfaceTypeEnum)Enum.Parse(typeof(AdlConfigFileDialerCommunicationInterfaceTypeEnum), ParseIntFromHexAsString(attrValueStr));
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.Port:
                        result.Port = ParseIntFromHex(attrValueStr);
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.IpProtocol:
                        result.IpProtocol = (AdlConfigFileDialerIpProtocolTypeEnum)Enum.Parse(typeof(AdlConfigFileDialerIpProtocolTypeEnum), ParseIntFromHexAsString(attrValueStr));
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.GprsMode:
                        // Flags are true only for the value 1. Every other number, including 2,
                        // counts as false.
                        result.GprsModeOfOperation = ParseIntFromHex(attrValueStr) == 1;
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.Address:
                        // Only Address and EmergencyNumber convert the placeholder back to ','.
                        // The other text fields keep the value as split.
                        result.Address = RemoveCommaInValueToken(attrValueStr);
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.AddressType:
                        result.AddressType = (AdlConfigFileDialerAddressTypeEnum)Enum.Parse(typeof(AdlConfigFileDialerAddressTypeEnum), ParseIntFromHexAsString(attrValueStr));
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.Callback:
                        result.Callback = ParseIntFromHex(attrValueStr) == 1;
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.AckNackDelayInSeconds:
                        result.ScaipOnHoldMrqDelayInSeconds = ParseIntFromHex(attrValueStr);
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.AckNackDurationInMinutes:
                        result.ScaipOnHoldMrqDurationInMinutes = ParseIntFromHex(attrValueStr);
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.UserName:
                        result.UserName = attrValueStr;
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.ProtocolFlavor:
                        result.ProtocolFlavor = (AdlConfigFileDialerProtocolFlavorTypeEnum)Enum.Parse(typeof(AdlConfigFileDialerProtocolFlavorTypeEnum), ParseIntFromHexAsString(attrValueStr));
                        break;
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.EmergencyNumber:
                        result.EmergencyNumber = RemoveCommaInValueToken(attrValueStr);
                        break;

                    // These known attributes are listed for clarity but share the default branch.
                    // They are logged and not stored.
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.ModeOfOperation:
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.BackupAcknowledgementPersistence:
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.PrintConnectedOutput:
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.AnswerRingsAndTimeOut:
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.Acknowledgement:
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.NackOnErrorWithBackupPath:
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.NackOnErrorWithoutBackupPath:
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.AggregatedMessagesOption:
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.DisarmAllTroubleChangeAcknowledgement:
                    case PanelInformationRecordDialingDestinationAttributeTypeEnum.MaxScaipMessagePriority:
                    default:
                        Logger.Warn(nameof(ParseDialingDestination), $"Unhandled Dialing Destination attribute: {attrType.ToString()}. Will be ignored");
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a dial plan from hex type=value pairs and keeps the trimmed Id, Sequence and
        /// DialAttempts. The Id, read as a decimal number, selects the sequence type.
        /// Multi-destination types give a list of hex destination ids. Backup and windows schedule
        /// types give only the first id. Any other type gives null, which the caller skips. Id and
        /// Sequence must both be present for the two handled groups, otherwise the dictionary
        /// lookup throws.
        /// </summary>
        private IPanelInformationRecordDialingPlanItemBase ParseDialPlan(string itemDataRaw)
        {
            var attributes = itemDataRaw.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var attributesCollection = new Dictionary<PanelInformationRecordDialPlanAttributeTypeEnum, string>();
            foreach (var t in attributes)
            {
                // Empty values are allowed, so a plan with "2=" keeps an empty Sequence, which the
                // branches below turn into no destinations.
                var attrsDetails = SplitSingleAttrbiute(t, true);
                var attrValueStr = attrsDetails[1];
                var attrTypeStr = attrsDetails[0];

                var attrTypeInt = ParseIntFromHex(attrTypeStr);

                PanelInformationRecordDialPlanAttributeTypeEnum attrType;

                if (!Enum.TryParse(attrTypeInt.ToString(), out attrType))
                {
                    Logger.Warn(nameof(ParseDialPlan), $"Unknown Dial Plan attribute: {attrTypeInt}. Will be ignored");
                    continue;
                }

                // Only handled attributes reach the Add below, because the default branch
                // continues the loop.
                var tempValue = string.Empty;

                switch (attrType)
                {
                    case PanelInformationRecordDialPlanAttributeTypeEnum.Id:
                        tempValue = attrValueStr.Trim();
                        break;
                    case PanelInformationRecordDialPlanAttributeTypeEnum.Sequence:
                        tempValue = attrValueStr.Trim();
                        break;
                    case PanelInformationRecordDialPlanAttributeTypeEnum.DialAttempts:
                        tempValue = attrValueStr.Trim();
                        break;

                    default:
                        Logger.Warn(nameof(ParseDialPlan), $"Unhandled Dial Plan attribute: {attrType.ToString()}. Will be ignored");
                        // Continue, not break, skips the Add, so unhandled attributes never enter
                        // the dictionary.
                        continue;

                }

                // Dictionary.Add throws when the same attribute type appears twice in one plan.
                attributesCollection.Add(attrType, tempValue);
            }

            IPanelInformationRecordDialingPlanItemBase resultObject = null;

            // The plan's Id attribute holds the sequence type, not the destination list.
            var sequence        = attributesCollection[PanelInformationRecordDialPlanAttributeTypeEnum.Id];
            // Parsed as a decimal string, unlike the hex values elsewhere. For example, Id "3"
            // gives sequence type 3.
            var sequenceType    = (AdlConfigFileDialerPlanSequenceTypeEnum)Enum.Parse(typeof(AdlConfigFileDialerPlanSequenceTypeEnum), sequence);

            // Types with no case leave resultObject null, so the plan is dropped without an error.
            switch (sequenceType)
            {
                case AdlConfigFileDialerPlanSequenceTypeEnum.SequenceUseAllFirstDestinations:
                case AdlConfigFileDialerPlanSequenceTypeEnum.SequenceUseOnlyFirstSuccessfulDestinationInSequence:
                case AdlConfigFileDialerPlanSequenceTypeEnum.SequenceUseOnlyFirstSuccessfulDestinationInSequenceAndReStartFromBeginning:
                case AdlConfigFileDialerPlanSequenceTypeEnum.SequenceUseOnlyFirstDestinationRepeat:
                case AdlConfigFileDialerPlanSequenceTypeEnum.SequenceDestinationInOrder:
                case AdlConfigFileDialerPlanSequenceTypeEnum.SequenceDestinationInOrderUntilFoundSuccessful:
                    {
                        var seq = IocManager.Instance.Resolve<IPanelInformationRecordDialingPlanDialSequence>();

                        // Blank text gives an empty list rather than a parse failure.
                        if (string.IsNullOrWhiteSpace(attributesCollection[PanelInformationRecordDialPlanAttributeTypeEnum.Sequence]))
                        {
                            seq.Sequence = new List<int>();
                        }
                        else
                        {
                            // Destinations are ';'-separated hex ids, and empty pieces are
                            // dropped. For example, "1;A;" gives [1, 10].
                            seq.Sequence = attributesCollection[PanelInformationRecordDialPlanAttributeTypeEnum.Sequence]
                                        .Split(';', StringSplitOptions.RemoveEmptyEntries)
                                        .Select(o => int.Parse(o, NumberStyles.AllowHexSpecifier))
                                        .ToList();
                        }

                        // DialAttempts is decimal. It is also required for these sequence types,
                        // because a missing key makes the lookup throw.
                        seq.NumberOfAttempts = int.Parse(attributesCollection[PanelInformationRecordDialPlanAttributeTypeEnum.DialAttempts]);

                        resultObject = seq;
                    }

                    break;

                // These types use a single destination. Only the first id of the sequence is kept,
                // or null when the sequence is blank.
                case AdlConfigFileDialerPlanSequenceTypeEnum.SequenceUseBackup:
                case AdlConfigFileDialerPlanSequenceTypeEnum.SequenceUseWindowsSchedule:
                    {
                        var single = IocManager.Instance.Resolve<IPanelInformationRecordDialingPlanSingleDial>();
                        if (string.IsNullOrWhiteSpace(attributesCollection[PanelInformationRecordDialPlanAttributeTypeEnum.Sequence]))
                        {
                            single.Destination = null;
                        }
                        else
                        {
                            // A sequence made only of ';' leaves nothing after splitting, so
                            // First() throws.
                            single.Destination = attributesCollection[PanelInformationRecordDialPlanAttributeTypeEnum.Sequence].Split(';', StringSplitOptions.RemoveEmptyEntries)
                                    .Select(o => int.Parse(o, NumberStyles.AllowHexSpecifier)).First();
                        }

                        resultObject = single;
                    }

                    break;
            }

            // The sequence type is set on the common base here, so the branches above do not
            // repeat it.
            if (resultObject != null)
            {
                resultObject.SequenceType = sequenceType;
            }

            return resultObject;
        }

        /// <summary>
        /// Reads a mobile operator from hex type=value pairs. Id and NetworkCode are hex numbers,
        /// and Apn, User and Password are trimmed text. Unknown and unhandled types are logged and
        /// skipped. Commas are not protected here, so a value containing one splits into a piece
        /// without '=', and that throws.
        /// </summary>
        private IPanelInformationRecordMobileOperator ParseMobileOperator(string itemDataRaw)
        {
            var result = IocManager.Instance.Resolve<IPanelInformationRecordMobileOperator>();
            foreach (var o in itemDataRaw.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var attrsDetails = SplitSingleAttrbiute(o, true);
                var attrValueStr = attrsDetails[1];
                var attrTypeStr = attrsDetails[0];

                var attrTypeInt = ParseIntFromHex(attrTypeStr);

                PanelInformationRecordMobileOperatorAttributeTypeEnum attrType;

                if (!Enum.TryParse(attrTypeInt.ToString(), out attrType))
                {
                    Logger.Warn(nameof(ParseMobileOperator), $"Unknown Mobile Operator attribute: {attrTypeInt}. Will be ignored");
                    continue;
                }

                switch (attrType)
                {
                    case PanelInformationRecordMobileOperatorAttributeTypeEnum.Id:
                        result.Id = ParseIntFromHex(attrValueStr);
                        break;
                    case PanelInformationRecordMobileOperatorAttributeTypeEnum.NetworkCode:
                        result.NetworkCode = ParseIntFromHex(attrValueStr);
                        break;
                    case PanelInformationRecordMobileOperatorAttributeTypeEnum.Apn:
                        // Trimming removes padding around the text fields. Empty values are
                        // allowed by the split above.
                        result.Apn = attrValueStr.Trim();
                        break;
                    case PanelInformationRecordMobileOperatorAttributeTypeEnum.User:
                        result.User = attrValueStr.Trim();
                        break;
                    case PanelInformationRecordMobileOperatorAttributeTypeEnum.Password:
                        result.Password = attrValueStr.Trim();
                        break;

                    default:
                        Logger.Warn(nameof(ParseMobileOperator), $"Unhandled Mobile Operator attribute: {attrType.ToString()}. Will be ignored");
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one device item. It resolves the item object by the record type's name, reads the
        /// hex-keyed attributes, and matches or creates the device. It then fills the item's
        /// attributes and sets the pairing start time. Returns null when no device can be produced,
        /// so the caller leaves the item out.
        /// </summary>
        private IPanelInformationRecordItem ParseItemDevice(IList<IDeviceAdl> devices, PanelInformationRecordRecordTypeEnum itemType, string itemDataRaw)
        {
            // The item object is resolved by a named registration equal to the enum member's name.
            // Each device record type therefore needs a registration under that name.
            var newItem = IocManager.Instance.Resolve<IPanelInformationRecordItem>(itemType.ToString());

            // Split on ',' with no comma protection, so device attribute values cannot contain
            // commas.
            var attributes = itemDataRaw.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var attributesCollection = new List<KeyValuePair<PanelInformationRecordAttributeTypeEnum, string>>();
            foreach (var attribute in attributes)
            {
                // Empty parts are removed here, so an attribute with no value such as "5=" leaves
                // one part and throws.
                var splittedAttribute = SplitSingleAttrbiute(attribute, false);
                var parsedAttribute = ParseAttribute(splittedAttribute[0], splittedAttribute[1]);

                if (parsedAttribute != null)
                {
                    attributesCollection.Add(parsedAttribute.Value);
                }
            }

            // Must come before FillAttributes, because items whose device cannot be resolved are
            // dropped without filling.
            newItem.Device = GetDeviceByAttributes(devices, itemType, attributesCollection);
            if (newItem.Device == null)
            {
                return null;
            }

            newItem.FillAttributes(attributesCollection);

            // Single requires exactly one pairing window attribute per device item. If it is
            // missing or repeated, an exception ends the whole parse.
            var panelPairingAttribute = attributesCollection.Single(o => o.Key == PanelInformationRecordAttributeTypeEnum.PanelPairingRegistrationWindowOpen);

            // The start time is set only when the window value decodes to Open or Remaining.
            TrySetPairingWindowStartTime(newItem, panelPairingAttribute.Value);

            return newItem;
        }

        /// <summary>
        /// Returns the type and value of one "type=value" piece. With allowEmptyEntries, "5=" gives
        /// "5" and "", while without it the same text throws. A value containing '=' gives three
        /// parts and throws in either mode.
        /// </summary>
        private string[] SplitSingleAttrbiute(string attributeRaw, bool allowEmptyEntries = false)
        {
            // StringSplitOptions.None keeps empty strings, so an empty value still yields two
            // parts.
            var attributesDetailsCollection = attributeRaw.Split(new[] { '=' }, allowEmptyEntries ? StringSplitOptions.None : StringSplitOptions.RemoveEmptyEntries);
            if (attributesDetailsCollection.Length != 2)
            {
                throw new BaseServerException("SplitSingleAttrbiute: Unable to split string by pattern")
                      {
                          AdditionalDetails = $@"SplitSingleAttrbiute: Unable to split string by pattern: {attributeRaw}"
                      };
            }
            
            return attributesDetailsCollection;
        }

        /// <summary>
        /// Marks commas that sit inside a value. A comma counts as a separator only if an '='
        /// follows before the next comma, otherwise it is replaced by CommaInFieldToken. For
        /// example, "1=a,b,2=c" becomes "1=a^CommaToken^b,2=c": the comma after "a" is followed by
        /// ",", not '=', while the one after "b" is followed by "2=". Blank input is returned
        /// unchanged.
        /// </summary>
        private string ReplaceCommaInValueWithToken(string rawRecord, bool allowEmptyEntries = false)
        {
            if (string.IsNullOrWhiteSpace(rawRecord))
            {
                return rawRecord;
            }

            var commaIndexList = new List<int>();

            // currentIndx holds the last comma seen. isPosibleTocken stays true while no '=', '{'
            // or '}' has followed that comma.
            var currentIndx = 0;
            var isPosibleTocken = false;
            for (var i = 0; i < rawRecord.Length; i++)
            {
                switch (rawRecord[i])
                {
                    // A second comma arriving while the flag is still set proves the previous
                    // comma was inside a value, so that earlier position is recorded.
                    case ',':
                        if (isPosibleTocken) commaIndexList.Add(currentIndx);
                        currentIndx = i;
                        isPosibleTocken = true;
                        continue;
                    // An '=' or a brace after a comma shows the comma started a new attribute, so
                    // the comma stays a separator.
                    case '=':
                    case '{':
                    case '}':
                        isPosibleTocken = false;
                        continue;
                    default:
                        continue;
                }
            }

            // A final comma that is followed by text with no '=' is also inside a value. In
            // "1=a,b" it is replaced. A comma that is the last character is left alone.
            if (isPosibleTocken && currentIndx < rawRecord.Length - 1) commaIndexList.Add(currentIndx);

            if (commaIndexList.Count <= 0)
            {
                return rawRecord;
            }

            // The string is rebuilt one character at a time, with each recorded comma position
            // swapped for the placeholder.
            var resultValueBuilder = new StringBuilder();

            for (var i = 0; i < rawRecord.Length; i++)
            {
                if (commaIndexList.Contains(i))
                {
                    resultValueBuilder.Append(CommaInFieldToken);
                }
                else
                {
                    resultValueBuilder.Append(rawRecord[i]);
                }
            }

            return resultValueBuilder.ToString();
        }

        /// <summary>
        /// Restores commas protected by ReplaceCommaInValueWithToken. Blank input is returned as
        /// is.
        /// </summary>
        private string RemoveCommaInValueToken(string raw)
        {
            if (string.IsNullOrWhiteSpace(raw))
            {
                return raw;
            }

            return raw.Replace(CommaInFieldToken, ",");
        }

        /// <summary>
        /// Splits "type:data" into exactly two parts. Empty parts are removed, so ":data", "type:"
        /// and data containing ':' all throw.
        /// </summary>
        private string[] SplitItemTypeAndItemData(string itmeRaw)
        {
            var resultCollection = itmeRaw.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

            if (resultCollection.Length != 2)
            {
                throw new BaseServerException("Unable to split string by pattern") { AdditionalDetails = $@"Unable to split string by pattern: {itmeRaw}" };
            }

            return resultCollection;
        }

        /// <summary>
        /// Looks at the pairing window value in hex. If it decodes to Open or Remaining, the
        /// device's registration start is stamped with the database time. Other values, such as a
        /// closed window, leave the existing start time as it was.
        /// </summary>
        private void TrySetPairingWindowStartTime(IPanelInformationRecordItem item, string attributeValue)
        {
            var attributeValueInt = ParseIntFromHex(attributeValue);
            PanelInformationRecordActionEnum pairingWindowState;

            // A value with no enum member still passes this numeric TryParse, but the switch below
            // has no case for it, so nothing changes.
            if (!Enum.TryParse(attributeValueInt.ToString(), out pairingWindowState)) return;

            // Only Open and Remaining set a time. The database clock is used so that all stamps
            // share one time source.
            switch (pairingWindowState)
            {
                case PanelInformationRecordActionEnum.Open:
                case PanelInformationRecordActionEnum.Remaining:
                    item.Device.RegistrationProcessStartUtc = StatesDataManager.GetDbTime();
                    break;
            }
        }

        /// <summary>
        /// Finds the stored device that matches the item, or creates a new one with the item's id,
        /// activity type, family and an empty label. The match needs equal DeviceId, activity type
        /// and family. A stored hardware type and serial only need to match when they are set.
        /// Hardware type, base type, serial and the camera flag are overwritten from the file on
        /// both paths. Item types other than activity sensors and SOS buttons get an empty activity
        /// value, which makes the activity lookup throw.
        /// </summary>
        private IDeviceAdl GetDeviceByAttributes(IList<IDeviceAdl>                                   devices,
                                                 PanelInformationRecordRecordTypeEnum                itemType,
                                                 List<KeyValuePair<PanelInformationRecordAttributeTypeEnum, string>> attributes)
        {
            int         deviceFamily;

            string activityTypeAttributeName;

            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (itemType)
            {
                // Activity sensors take their activity code from SensorGroupAndActivityType and
                // belong to the peripheral device family.
                case PanelInformationRecordRecordTypeEnum.ActivitySensor:
                    activityTypeAttributeName = attributes.Single(o => o.Key == PanelInformationRecordAttributeTypeEnum.SensorGroupAndActivityType).Value;
                    deviceFamily = (int)TableTypesEnum.PERIPHERAL_DEVICE;
                    break;
                case PanelInformationRecordRecordTypeEnum.SosAndSafety:
                    activityTypeAttributeName = attributes.Single(o => o.Key == PanelInformationRecordAttributeTypeEnum.ButtonType).Value;
                    deviceFamily = (int)TableTypesEnum.BTN;
                    break;
                default:
                    activityTypeAttributeName = string.Empty;
                    deviceFamily = 0;
                    break;
            }

            // DeviceType, DeviceId and DeviceSerial must each appear exactly once in the item, or
            // Single throws.
            var deviceTypeAttribute = attributes.Single(o => o.Key == PanelInformationRecordAttributeTypeEnum.DeviceType);
            var deviceTypeAttrbitue = deviceTypeAttribute.Value;

            var deviceTypeAttributeValue = ParseIntFromHex(deviceTypeAttrbitue);

            AdlHardwareDeviceTypeEnum deviceHardwareType;

            // The hardware code is hex, for example "0C" gives 12. Returning null drops the item
            // instead of failing the file.
            if(!Enum.TryParse(deviceTypeAttributeValue.ToString(), out deviceHardwareType))
            {
                return null;
            }

            // This call throws on an empty or unmapped activity code rather than returning null.
            // An unmapped code therefore stops the whole parse.
            var actvtTypes = GetActivityTypeFromAttributeForItemType(itemType, activityTypeAttributeName, deviceHardwareType);
            if (actvtTypes == null)
            {
                return null;
            }

            // The base device type depends on both the final activity type and the hardware type.
            var deviceType = actvtTypes.Value.GetBaseDeviceType(deviceHardwareType);

            var deviceIdAttribute = attributes.Single(o => o.Key == PanelInformationRecordAttributeTypeEnum.DeviceId);
            var deviceIdAttributeValue = ParseIntFromHex(deviceIdAttribute.Value);

            var serialAttribute   = attributes.Single(o => o.Key == PanelInformationRecordAttributeTypeEnum.DeviceSerial);
            var serial            = serialAttribute.Value;

            // Stored devices with no hardware type or a blank serial still match. This lets
            // devices saved before those fields were known be linked to the reported device
            // instead of duplicated. Serials are compared without regard to case.
            var device = devices.FirstOrDefault(o => 
                                o.DeviceId         == deviceIdAttributeValue 
                             && o.ActivityType     == actvtTypes.Value
                             && o.DeviceFamily     == deviceFamily
                             && (!o.HardwareType.HasValue || o.HardwareType.Value == deviceHardwareType)
                             && (string.IsNullOrWhiteSpace(o.Serial) || o.Serial.Equals(serial, StringComparison.InvariantCultureIgnoreCase)));
            // A new device has no DeviceIdentifier yet. SetDeviceLabels and
            // SetDeviceIdentifiersToNewDevicesAndSaveIds recognise new devices by that.
            if (device == null)
            {
                device = IocManager.Instance.Resolve<IDeviceAdl>();
                device.DeviceId = deviceIdAttributeValue;
                device.ActivityType = actvtTypes.Value;
                device.Label = "";
                device.DeviceFamily = deviceFamily;
            }

            // These fields are always refreshed from the file, so a matched stored device picks up
            // a hardware type or serial it did not have before.
            device.HardwareType = deviceHardwareType;
            device.BaseDeviceType = deviceType;
            device.Serial = serial;
            // A camera is an activity sensor whose hardware is a SmarTerminalToken. Its activity
            // type was already switched to ACTVT_PENDANT by
            // GetActivityTypeFromAttributeForItemType.
            device.IsCamera = itemType == PanelInformationRecordRecordTypeEnum.ActivitySensor
                           && deviceHardwareType == AdlHardwareDeviceTypeEnum.SmarTerminalToken;

            return device;
        }

        /// <summary>
        /// Decodes a hex activity code using the map for the item type, then applies hardware
        /// overrides. An SOS panic code on a LargeClipper becomes ACTVT_PENDANT, and any non-SOS
        /// item on a SmarTerminalToken becomes ACTVT_PENDANT. Empty or unmapped codes throw. Other
        /// item types use an empty map, so they always throw.
        /// </summary>
        private ActvtTypes? GetActivityTypeFromAttributeForItemType(PanelInformationRecordRecordTypeEnum itemType, string activityTypeAttributeValue, AdlHardwareDeviceTypeEnum hardwareDeviceType)
        {
            // An empty code, including the empty string given for unsupported item types, fails
            // the whole parse.
            if (string.IsNullOrWhiteSpace(activityTypeAttributeValue))
            {
                throw new BaseServerException("Unable to split string by pattern") { AdditionalDetails = $@"Attribute value empty" };
            }

            var activityTypeCode = ParseIntFromHex(activityTypeAttributeValue);

            // Item types without a case keep this empty map, so every code is unknown for them.
            var typesCollection = new Dictionary<int, ActvtTypes>();

            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (itemType)
            {
                case PanelInformationRecordRecordTypeEnum.ActivitySensor:
                    typesCollection = this._activityTypesActivitySensor;
                    break;

                case PanelInformationRecordRecordTypeEnum.SosAndSafety:
                    typesCollection = this._activityTypesSosAndSafety;
                    break;
            }

            // For example, sensor code "08" (8) is not in the activity sensor map and throws,
            // while button code "08" maps to ACTVT_FIRE.
            if (!typesCollection.ContainsKey(activityTypeCode))
            {
                throw new BaseServerException("Unknown activity type") { AdditionalDetails = $@"Unable to parse data by pattern: {activityTypeAttributeValue}" };
            }

            var activityType = typesCollection[activityTypeCode];

            // Overrides are applied after the lookup. A LargeClipper panic button becomes a
            // pendant, and any other button keeps its mapped type.
            if (itemType == PanelInformationRecordRecordTypeEnum.SosAndSafety)
            {
                if (activityType == ActvtTypes.ACTVT_PANIC
                     && hardwareDeviceType == AdlHardwareDeviceTypeEnum.LargeClipper)
                {
                    activityType = ActvtTypes.ACTVT_PENDANT;
                }
            }
            else
            {
                // For non-SOS items, a SmarTerminalToken is always a pendant, whatever activity
                // code it reported.
                if (hardwareDeviceType == AdlHardwareDeviceTypeEnum.SmarTerminalToken)
                {
                    activityType = ActvtTypes.ACTVT_PENDANT;
                }
            }

            return activityType;
        }

        /// <summary>
        /// Turns a hex attribute key into PanelInformationRecordAttributeTypeEnum and pairs it with
        /// the raw value. A key whose number fails Enum.TryParse is logged and yields null, so the
        /// caller skips that attribute. Enum.TryParse accepts any numeric string, so a number
        /// without a named member is still returned with that number as its value.
        /// </summary>
        private KeyValuePair<PanelInformationRecordAttributeTypeEnum, string>? ParseAttribute(string key, string value)
        {
            var attributeType = ParseIntFromHex(key);

            PanelInformationRecordAttributeTypeEnum castedAttribute;

            if (!Enum.TryParse(attributeType.ToString(), out castedAttribute))
            {
                Logger.ErrorWithoutException(nameof(ParseAttribute), $"Unknown attribute: {key}");
                return null;
            }

            return new KeyValuePair<PanelInformationRecordAttributeTypeEnum, string>(castedAttribute, value);
        }

        /// <summary>
        /// Converts a hex item type code to a defined PanelInformationRecordAllItemTypeEnum member.
        /// Returns null for codes with no member, and ParseItems then skips the item. For example,
        /// "0A" is checked as 10.
        /// </summary>
        private PanelInformationRecordAllItemTypeEnum? GetItemType(string itemTypeRaw)
        {
            var itemTypeParsed = ParseIntFromHex(itemTypeRaw);

            // IsDefined on the number rejects undefined codes, which a plain cast or numeric
            // Enum.Parse would accept.
            if (!Enum.IsDefined(typeof(PanelInformationRecordAllItemTypeEnum), itemTypeParsed))
            {
                return null;
            }

            // The decimal string form makes Enum.Parse select the member with that numeric value.
            return (PanelInformationRecordAllItemTypeEnum)Enum.Parse(typeof(PanelInformationRecordAllItemTypeEnum), itemTypeParsed.ToString());
        }

        /// <summary>
        /// Shared hex parser for codes and values. Leading and trailing spaces are allowed, but a
        /// "0x" prefix is not. Eight digits at or above 80000000 wrap to negative, so "FFFFFFFF"
        /// gives -1. Null, empty or non-hex text throws.
        /// </summary>
        private int ParseIntFromHex(string value)
        {
            return int.Parse(value, NumberStyles.HexNumber);
        }

        /// <summary>
        /// Same rules as the int version with a 64-bit range, used for the radio frequency value,
        /// which may exceed the int range.
        /// </summary>
        private long ParseLongFromHex(string value)
        {
            return long.Parse(value, NumberStyles.HexNumber);
        }

        /// <summary>
        /// Re-encodes a hex value as decimal text for Enum.Parse. For example, "1F" becomes "31",
        /// which selects the member with value 31.
        /// </summary>
        private string ParseIntFromHexAsString(string value)
        {
            var numericvalue = ParseIntFromHex(value);
            return numericvalue.ToString();
        }
    }
}
