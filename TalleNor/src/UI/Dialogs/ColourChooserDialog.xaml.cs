namespace TalleNor.UI.Dialogs {
    
    
    /// <summary>
    /// ColourChooserDialog
    /// </summary>
    public partial class ColourChooserDialog : System.Windows.Window {
        
        
        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ColourChooserDialog"/> class.
        /// </summary>
        public ColourChooserDialog() {
            // This creates ucColourPicker1, so the properties can't be used before this call.
            this.InitializeComponent();
        }
        #endregion Constructors and Destructors
        
        #region Public Events, Properties and Indexers
        /// <summary>
        /// Gets or sets the selected colour.
        /// </summary>
        /// <value>The selected colour.</value>
        public System.Windows.Media.Color SelectedColor {
            get {
                // The colour lives only in the picker control, with no copy here, so it reflects
                // whatever the user last picked.
                return this.ucColourPicker1.SelectedColour;
            }
            set {
                this.ucColourPicker1.SelectedColour = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the colour picker image.
        /// </summary>
        /// <value>The colour picker image.</value>
        public System.Windows.Media.ImageSource ColourPickerImage {
            get {
                return this.ucColourPicker1.ColourPickerImage;
            }
            set {
                this.ucColourPicker1.ColourPickerImage = value;
            }
        }
        
        /// <summary>
        /// Gets the selected brush.
        /// </summary>
        /// <value>The selected brush.</value>
        public System.Windows.Media.SolidColorBrush SelectedBrush {
            get {
                // Each read builds a new brush from the current colour, so callers get a separate
                // instance every time, and later colour changes don't reach brushes already handed
                // out.
                return new System.Windows.Media.SolidColorBrush(this.SelectedColor);
            }
        }
        #endregion Public Events, Properties and Indexers
        
        #region Methods
        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnOk_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Setting DialogResult closes the window and becomes the result of ShowDialog. WPF
            // throws if the window was opened with Show instead.
            this.DialogResult = true;
        }
        
        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Cancel doesn't restore the starting colour, so callers must check the dialog result
            // before reading SelectedColor.
            this.DialogResult = false;
        }
        #endregion Methods
    }
}
