/*
 * Holds one panel's production data as a plain mutable record that implements
 * IPanelInformationRecordPanelProductionInformation. Each property reads and writes its own
 * backing field with no checks, conversion or shared state. Values are therefore stored exactly as
 * a caller sets them, and properties can be set in any order.
 */
using System;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation
{
    public class PanelInformationRecordPanelProductionInformation : IPanelInformationRecordPanelProductionInformation
    {
        #region Fields
        int pcb;
        int bom;
        /// <summary>
        /// This is the only 64-bit numeric field, so RadioFrequency can hold values beyond the int
        /// range that limits the other numbers.
        /// </summary>
        Int64 rf;
        int prodLine;
        int prodWeek;
        int prodYear;
        /// <summary>
        /// Until it is set, this holds the SupportIndicators value whose underlying number is zero,
        /// whether or not the enum names such a member.
        /// </summary>
        SupportIndicators supportIndication;
        int hardA2DVersion;
        int hardDigRevVersion;
        /// <summary>
        /// This stays null until SerialNumber is assigned, and the setter also accepts null or
        /// empty strings.
        /// </summary>
        string serialNum;
        #endregion Fields
        #region Properties
        public int Pcb
        {
            get
            {
                return pcb;
            }
            set
            {
                pcb = value;
            }
        }
        public int Bom
        {
            get
            {
                return bom;
            }
            set
            {
                bom = value;
            }
        }

        public Int64 RadioFrequency
        {
            get
            {
                return rf;
            }
            set
            {
                rf = value;
            }
        }
        public int ProductionLine
        {
            get
            {
                return prodLine;
            }
            set
            {
                prodLine = value;
            }
        }
        /// <summary>
        /// There is no range check here, so a week of 0 or 60 is stored and returned unchanged.
        /// </summary>
        public int ProductionWeek
        {
            get
            {
                return prodWeek;
            }
            set
            {
                prodWeek = value;
            }
        }
        public int ProductionYear
        {
            get
            {
                return prodYear;
            }
            set
            {
                prodYear = value;
            }
        }
        public SupportIndicators SupportIndication
        {
            get
            {
                return supportIndication;
            }
            set
            {
                supportIndication = value;
            }
        }
        public int HardwareA2DVersion
        {
            get
            {
                return hardA2DVersion;
            }
            set
            {
                hardA2DVersion = value;
            }
        }
        public int HardwareDigitalRevision
        {
            get
            {
                return hardDigRevVersion;
            }
            set
            {
                hardDigRevVersion = value;
            }

        }
        public string SerialNumber
        {
            get
            {
                return serialNum;
            }
            set
            {
                serialNum = value;
            }
        }
        #endregion Properties
    }
}
