/*
 * Exposes strings from the Localization resource as read-only properties. Each property looks up
 * its own key on every access through one shared ResourceManager. That manager picks the current
 * UI culture and falls back to the neutral resources. A key that is absent yields null.
 */
using System.Resources;

namespace GmpSampleSim
{
    /// <summary>
    /// The user-facing strings of Localization.resx.
    /// </summary>
    internal static class Localization
    {
        /// <summary>
        /// The base name must match the namespace-qualified name of the embedded resource in this
        /// assembly. Otherwise the first lookup throws MissingManifestResourceException.
        /// </summary>
        internal static readonly ResourceManager ResourceManager = new ResourceManager("GmpSampleSim.Localization", typeof(Localization).Assembly);

        internal static string Barcode { get { return ResourceManager.GetString("Barcode"); } }
        internal static string Changing { get { return ResourceManager.GetString("Changing"); } }
        internal static string DepartmentIndex { get { return ResourceManager.GetString("DepartmentIndex"); } }
        internal static string Error { get { return ResourceManager.GetString("Error"); } }
        internal static string IncompleteTransactionDesc { get { return ResourceManager.GetString("IncompleteTransactionDesc"); } }
        internal static string InstalmentCount { get { return ResourceManager.GetString("InstalmentCount"); } }
        internal static string Name { get { return ResourceManager.GetString("Name"); } }
        internal static string PaymentAppNotFound { get { return ResourceManager.GetString("PaymentAppNotFound"); } }
        internal static string PluItemSearch { get { return ResourceManager.GetString("PluItemSearch"); } }
        internal static string ThankYou { get { return ResourceManager.GetString("ThankYou"); } }
        internal static string UnitType { get { return ResourceManager.GetString("UnitType"); } }
    }
}
