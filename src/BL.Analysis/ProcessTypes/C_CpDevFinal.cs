/*
 * Holds a plain record of string, float and bool values, each kept in a private field behind a
 * public read-write property that adds no checks or logic.
 */
namespace BL.Analysis.ProcessTypes
{
    public class C_CpDevFinal
    {
        private string _sStrt;
        public string StartMarker { get => _sStrt; set => _sStrt = value; }
        private string _sEnd;
        public string sEnd { get => _sEnd; set => _sEnd = value; }
        private float _fGrade;
        public float fGrade { get => _fGrade; set => _fGrade = value; }
        /// <summary>
        /// The count is kept as a string, not a number, so any text can be stored here and nothing
        /// parses or checks it.
        /// </summary>
        private string _sCount;
        public string sCount { get => _sCount; set => _sCount = value; }
        private string _sMnCnfg;
        public string ConfigName { get => _sMnCnfg; set => _sMnCnfg = value; }
        private bool _bProced;
        public bool bProced { get => _bProced; set => _bProced = value; }
    }
}
