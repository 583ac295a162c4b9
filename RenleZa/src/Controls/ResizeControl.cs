/*
 * A resize panel that combines the size editor with an interpolation choice and turns both into
 * one Resize filter. Size changes from the inner control are passed on as this control's
 * ValueChanged; the interpolation choice is only read when Filter is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    public class ResizeControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// One instance is kept; Filter updates and returns this same object on each read.
        /// </summary>
        private Resize resize = new Resize();
        private int language = -1;

        public event EventHandler ValueChanged;

        public ResizeControl()
        {
            InitializeComponent();
            new SortTabIndex().Sort(this);
        }

        public void Init(StaticVariables staticVariables)
        {
            // The inner control runs its own language check, so it is localized even when this
            // control's texts are already current.
            pixelInchCmControl.Init(staticVariables);

            if (language != staticVariables.language)
            {
                language = staticVariables.language;
                lblInterpolation.Text = LP.Text(language, LanguageItem.Interpolation);

                // Keeps the interpolation choice across a language change, because the item order
                // stays the same.
                int selectedIndex = cmbInterpolation.SelectedIndex;
                if (selectedIndex < 0)
                    selectedIndex = 0;
                cmbInterpolation.Items.Clear();
                cmbInterpolation.Items.AddRange(new object[] {
                LP.Text(language, LanguageItem.InterpolationNearestNeighbour),
                LP.Text(language, LanguageItem.InterpolationBilinear),
                LP.Text(language, LanguageItem.InterpolationBicubic)});
                cmbInterpolation.SelectedIndex = selectedIndex;

                Text = LP.Name(language, EffectType.Resize);
            }
        }

        public Resize Filter
        {
            get
            {
                // Values are taken from the controls at the moment Filter is read, as truncated
                // pixel sizes.
                resize.NewWidth = pixelInchCmControl.NewWidth;
                resize.NewHeight = pixelInchCmControl.NewHeight;
                resize.InterpolationMode = MyGraphics.GetInterpolationMode(cmbInterpolation.SelectedIndex);

                return resize;
            }
        }

        public void SetParams(Bitmap bm)
        {
            // Passes reset false, so values already entered are kept and reinterpreted against the
            // new image instead of being replaced by its size.
            pixelInchCmControl.SetParams(bm, false);
        }

        public void SetParams(int w, int h, float hRes, float vRes)
        {
            pixelInchCmControl.SetParams(w, h, hRes, vRes, false);
        }

        private void pixelInchCmControl_ValueChanged(object sender, EventArgs e)
        {
            Utility.RaiseEvent(this, ValueChanged);
        }

        #region Auto-generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResizeControl));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pixelInchCmControl = new RenleZa.Controls.PixelInchCmControl();
            this.cmbInterpolation = new System.Windows.Forms.ComboBox();
            this.lblInterpolation = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.pixelInchCmControl);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // pixelInchCmControl
            // 
            resources.ApplyResources(this.pixelInchCmControl, "pixelInchCmControl");
            this.pixelInchCmControl.KeepAspectRatio = true;
            this.pixelInchCmControl.Name = "pixelInchCmControl";
            this.pixelInchCmControl.ValueChanged += new System.EventHandler(this.pixelInchCmControl_ValueChanged);
            // 
            // cmbInterpolation
            // 
            resources.ApplyResources(this.cmbInterpolation, "cmbInterpolation");
            this.cmbInterpolation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInterpolation.Name = "cmbInterpolation";
            // 
            // lblInterpolation
            // 
            resources.ApplyResources(this.lblInterpolation, "lblInterpolation");
            this.lblInterpolation.Name = "lblInterpolation";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.cmbInterpolation);
            this.Controls.Add(this.lblInterpolation);
            this.Name = "ResizeControl";
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox cmbInterpolation;
        private System.Windows.Forms.Label lblInterpolation;
        private PixelInchCmControl pixelInchCmControl;

        # endregion
    }
}
