using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Asks for one value. The caller reads textBox1 after ShowDialog; Cancel leaves the text as it
    /// was, so callers that read the text before checking the result still get the default.
    /// </summary>
    public partial class GetInputForm : Form
    {
        /// <summary>
        /// Every caller passes 2; it is kept as given and changes nothing here.
        /// </summary>
        public int m_mode;

        public GetInputForm(string caption, string defaultText, int mode)
        {
            InitializeComponent();
            m_mode = mode;
            this.Text = caption;
            lblCaption.Text = caption;
            textBox1.Text = defaultText;
        }
    }
}
