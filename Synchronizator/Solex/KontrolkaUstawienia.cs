using System.Drawing;
using System.Windows.Forms;

namespace Solex
{
    /// <summary>
    /// What the settings controls share: a caption on the left, the editor on the right, and the
    /// properties the tabs' designers set.
    /// </summary>
    public abstract class KontrolkaUstawienia : UserControl
    {
        private readonly Label etykieta = new Label();
        private readonly ToolTip podpowiedz = new ToolTip();
        protected readonly Control edytor;

        protected KontrolkaUstawienia(Control edytor)
        {
            this.edytor = edytor;
            etykieta.AutoSize = true;
            etykieta.Location = new Point(0, 4);
            Controls.Add(etykieta);
            Controls.Add(edytor);
            Height = 23;
        }

        public string Label { get { return etykieta.Text; } set { etykieta.Text = value; } }
        public string ToolTip { get { return podpowiedz.GetToolTip(etykieta); } set { podpowiedz.SetToolTip(etykieta, value); } }
        public DifficultyLevels.Difficulty DifficultyLevel { get; set; }
        public bool IsRequired { get; set; }
        public string DefaultValue { get; set; }

        /// <summary>Width of the editor; the caption takes the rest.</summary>
        public int CustomWidth
        {
            get { return edytor.Width; }
            set { edytor.Width = value; }
        }

        /// <summary>The editor lies at the right edge, as high as the control (a text box and a combo keep their own height).</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            edytor.Bounds = new Rectangle(System.Math.Max(ClientSize.Width - edytor.Width, 0), 0, edytor.Width, ClientSize.Height);
        }
    }
}
