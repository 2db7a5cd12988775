using Xamarin.Forms;

namespace DorraLio.DependencyInterface
{
    /// <summary>
    /// platform APis which will have methods that needs to be called from PCL.
    /// </summary>
    public interface IPlatformAPIs
    {
        /// <summary>
        /// Gets the core version number from the device
        /// </summary>
        /// <returns>The version number.</returns>
        string GetVersionNumber();
        /// <summary>
        /// Gets the current coordinates.
        /// </summary>
        /// <returns>The coordinates.</returns>
        /// <param name="visualElement">Visual element.</param>
        Point GetCoordinates(VisualElement visualElement);

        /// <summary>
        /// Gets the PackageName.
        /// </summary>
        /// <value>The PackageName.</value>
        string PackageName { get; }

        /// <summary>
        /// Closes the keyboard.
        /// </summary>
        void HideKeyboard();
    }
}
