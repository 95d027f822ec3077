namespace LORRITOR.Zeus.Core.Model.Interfaces
{
    /// <summary>
    /// An activity scenario of a panel: its id, its time window (HH:mm:ss) and its index in the scenario set.
    /// </summary>
    public class CpSceneInfo
    {
        public int iSceId { get; set; }
        public string sSceStart { get; set; }
        public string sSceEnd { get; set; }
        public int iSceIndx { get; set; }
    }
}
