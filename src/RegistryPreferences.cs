using System.Reflection;
using Microsoft.Win32;

namespace BitrateTool
{
    /// <summary>
    /// A class for storing / getting the accepted EULA information on
    /// the Windows Registry.
    /// </summary>
    public class RegistryPreferences
    {
        #region "Members"

        private RegistryKey m_prefRegistry;

        //Contains the EULA condition
        private bool m_EULAAccepted;

        private readonly static string m_RegKey;

        private readonly static bool m_DefaultEULAAccepted;

        #endregion

        #region "Constructor"

        static RegistryPreferences()
        {
            m_RegKey = "Software\\SolteBex\\PEAK Bitrate Tool\\" + Assembly.GetExecutingAssembly().GetName().Version.ToString(2);

            // **** EULA Default Value ****
            m_DefaultEULAAccepted = false;
        }

        public RegistryPreferences()
        {
            Initialize();
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Initializes the control information
        /// </summary>
        private void Initialize()
        {
            // Runs first so the value exists, written as the default when missing or empty, before
            // it is read.
            CheckRegistry();
            //Create the object key in the registry
            try
            {
                // The value is stored as a string; anything bool.Parse rejects, or a non-string
                // value, falls to the catch and yields the default.
                m_prefRegistry = Registry.CurrentUser.CreateSubKey(m_RegKey);

                //Gets the EULA value from registry
                m_EULAAccepted = bool.Parse((string)m_prefRegistry.GetValue("EULAAccepted"));

                m_prefRegistry.Close();
            }
            catch
            {
                //if the registry has been opened, it needs to be closed before we return
                m_prefRegistry?.Close();

                m_EULAAccepted = m_DefaultEULAAccepted;
            }
        }

        /// <summary>
        /// Check the registry object and place default values
        /// <remarks>It is called only when the class constructor is initialized</remarks>
        /// </summary>
        private void CheckRegistry()
        {
            m_prefRegistry = Registry.CurrentUser.OpenSubKey(m_RegKey, true) ??
                             Registry.CurrentUser.CreateSubKey(m_RegKey);

            // *** EULA ***
            object regValue = m_prefRegistry.GetValue("EULAAccepted");

            // The default is written as the text "False", which bool.Parse reads back.
            if (regValue is null || (string)regValue == string.Empty)
            {
                //Stores the default value to the registry
                m_prefRegistry.SetValue("EULAAccepted", m_DefaultEULAAccepted, RegistryValueKind.String);
            }

            m_prefRegistry.Close();
        }

        private void StoreValue(object value, string ValueName, RegistryValueKind valueKind)
        {
            try
            {
                m_prefRegistry = Registry.CurrentUser.CreateSubKey(m_RegKey);
                m_prefRegistry.SetValue(ValueName, value, valueKind);
            }
            // if the registry has been opened, it needs to be closed
            finally { m_prefRegistry?.Close(); }
        }
        #endregion

        #region "Properties"

        public bool AcceptedEULAVersion
        {
            get
            { return m_EULAAccepted; }
            set
            {
                // The field is set before the write, so it holds the new value even if StoreValue
                // throws.
                StoreValue(m_EULAAccepted = value, "EULAAccepted", RegistryValueKind.String);
            }
        }

        public static bool DefaultAcceptedEULAVersion => m_DefaultEULAAccepted;

        #endregion
    }
}
