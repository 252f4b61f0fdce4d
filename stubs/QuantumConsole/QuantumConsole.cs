// Stand-in for Quantum Console's console window (QFSW.QC, absent): keeps whether it is open and logs each change.
namespace QFSW.QC
{
    public class QuantumConsole
    {
        private static QuantumConsole _instance;

        private bool _isActive;

        public static QuantumConsole Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new QuantumConsole();
                }

                return _instance;
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
        }

        public void Activate()
        {
            _isActive = true;
            UnityEngine.Debug.Log("[QuantumConsole] Activate");
        }

        public void Deactivate()
        {
            _isActive = false;
            UnityEngine.Debug.Log("[QuantumConsole] Deactivate");
        }
    }
}
