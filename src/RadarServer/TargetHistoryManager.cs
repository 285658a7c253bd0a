/*
 * Keeps a target history length in seconds, which GetHistoryLength copies from the global radar
 * properties into a private field.
 */
using Torrimex.Navsuite.RadarNetwork.Target;
using Torrimex.Toolkit.DisposableBase;
using Torrimex.Navsuite.SetupProperties;

namespace Torrimex.Navsuite.RadarServer
{
    public class TargetHistoryManager : DisposableBase
    {
        private int _HistoryLengthInSec;
        
        private void  GetHistoryLength()
        {
            // The value is a snapshot, so later changes to GlobalProperties appear only after this
            // runs again.
            this._HistoryLengthInSec = GlobalProperties.Instance.RadarTargetsHistoryLengthInSec;
	    }
        private void  Load()
        {
	    }
        public void  SetHistoryLength()
        {
	    }
        public void  Update(TrackedTarget t)
        {
	    }
        public void  Delete(TrackedTarget t)
        {
	    }
        public void  Save()
        {
	    }
        public TargetHistoryManager()
            : base()
        {
	    }

    }
}
