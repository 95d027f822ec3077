/*
 * Holds one group of ActvtAlrtInf entries with two flags and a numeric grade, all as plain
 * read-write properties with no checks, and renders the group as HTML through ToString. The output
 * is only tr elements, so a caller must place it inside an outer table.
 */
using System.Collections.Generic;
using System.Linq;

namespace BL.Notifications.AlertMessageConsumer
{
    class ActvtInfGroup
    {
        bool _bValid;
        public bool bValid
        {
            get
            {
                return _bValid;
            }
            set
            {
                _bValid = value;

            }
        }

        bool _bUnExpctdNoData;
        public bool bUnExpctdNoData
        {
            get
            {
                return _bUnExpctdNoData;
            }
            set
            {
                _bUnExpctdNoData = value;

            }
        }

        List<ActvtAlrtInf> _pInfGroup;
        public List<ActvtAlrtInf> pInfGroup
        {
            get
            {
                return _pInfGroup;
            }
            set
            {
                _pInfGroup = value;

            }
        }

        double _dGrade;
        public double dGrade
        {
            get
            {
                return _dGrade;
            }
            set
            {
                _dGrade = value;

            }
        }

        /// <summary>
        /// Emits a row with both flags and the grade, a label row, then a row holding a nested
        /// table of the items; bools print as True or False and dGrade uses the current culture's
        /// number format.
        /// </summary>
        public override string ToString()
        {
            // string.Join calls ToString on each item and joins them with no separator; a null
            // pInfGroup makes it throw, while an empty list leaves the nested table empty.
            return string.Format(@"
                <tr>
                    <td>
                        <table style='margin-left:20px' border='1'>
                            <tr>
                                <td style='font-weight:bold'>bValid:</td>
                                <td>{0}</td>
                                <td style='font-weight:bold'>bUnExpctdNoData:</td>
                                <td>{1}</td>
                                <td style='font-weight:bold'>dGrade:</td>
                                <td>{2}</td>
                            </tr>
                        </table>
                    </td>
                </tr>
                <tr>
                    <td style='font-weight:bold; padding-left:50px'>pInfGroup</td>
                </tr>
                <tr>
                    <td>
                        <table style='margin-left:60px' border='1'>
                            {3}
                        </table>
                    </td>
                </tr>
            ",
            bValid,
            bUnExpctdNoData,
            dGrade,
            string.Join(@"", pInfGroup));
        }
    }
}
