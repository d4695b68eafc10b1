/*
 * A dialog for display settings: whether piece movement and piece creation are animated (first
 * only or all), whether captures are animated, and whether movable pieces are highlighted. The
 * constructor loads the current values into the controls, and the read-only properties read the
 * controls back, so callers read them after the dialog closes. OK and Cancel only set the dialog
 * result; the properties reflect the controls whichever button was pressed. Each animate checkbox
 * enables or disables its own pair of radio buttons.
 */
using System;
using System.Windows.Forms;

namespace Axiom
{
    public class Options : Form
    {
	    private System.Windows.Forms.CheckBox highlightMovableCheckBox;
        private System.Windows.Forms.Button optionsOK;
        private System.Windows.Forms.Button optionsCancel;
        private System.Windows.Forms.PictureBox optionsPictureBox;
        private System.Windows.Forms.CheckBox animateCapturesCheckBox;
        private System.Windows.Forms.GroupBox MoveAnimationGroupBox;
        private System.Windows.Forms.RadioButton animateFirstMoveRadioButton;
        private System.Windows.Forms.RadioButton animateAllMovesRadioButton;
        /// <summary>
        /// Public, unlike most of the controls, so code outside the form can reach it directly.
        /// </summary>
        public System.Windows.Forms.CheckBox animateMovesCheckBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private GroupBox groupBox2;
        public System.Windows.Forms.CheckBox animateCreationsCheckBox;
        private System.Windows.Forms.RadioButton animateFirstCreationRadioButton;
        private System.Windows.Forms.RadioButton animateAllCreationsRadioButton;

        #region Windows Form Designer generated code
        /// <summary>
        /// Disposes the component container together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Both radio pairs start disabled, and the Piece Movement and Piece Creation groups sit
        /// inside the Animation Within a Move group.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
            this.highlightMovableCheckBox = new System.Windows.Forms.CheckBox();
            this.optionsOK = new System.Windows.Forms.Button();
            this.optionsCancel = new System.Windows.Forms.Button();
            this.optionsPictureBox = new System.Windows.Forms.PictureBox();
            this.animateCapturesCheckBox = new System.Windows.Forms.CheckBox();
            this.MoveAnimationGroupBox = new System.Windows.Forms.GroupBox();
            this.animateMovesCheckBox = new System.Windows.Forms.CheckBox();
            this.animateFirstMoveRadioButton = new System.Windows.Forms.RadioButton();
            this.animateAllMovesRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.animateCreationsCheckBox = new System.Windows.Forms.CheckBox();
            this.animateFirstCreationRadioButton = new System.Windows.Forms.RadioButton();
            this.animateAllCreationsRadioButton = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.optionsPictureBox)).BeginInit();
            this.MoveAnimationGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // highlightMovableCheckBox
            // 
            this.highlightMovableCheckBox.AutoSize = true;
            this.highlightMovableCheckBox.Location = new System.Drawing.Point(54, 308);
            this.highlightMovableCheckBox.Name = "highlightMovableCheckBox";
            this.highlightMovableCheckBox.Size = new System.Drawing.Size(111, 17);
            this.highlightMovableCheckBox.TabIndex = 0;
            this.highlightMovableCheckBox.Text = "Highlight Movable";
            this.highlightMovableCheckBox.UseVisualStyleBackColor = true;
            // 
            // optionsOK
            // 
            this.optionsOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.optionsOK.Location = new System.Drawing.Point(34, 346);
            this.optionsOK.Name = "optionsOK";
            this.optionsOK.Size = new System.Drawing.Size(75, 23);
            this.optionsOK.TabIndex = 1;
            this.optionsOK.Text = "OK";
            this.optionsOK.UseVisualStyleBackColor = true;
            // 
            // optionsCancel
            // 
            this.optionsCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.optionsCancel.Location = new System.Drawing.Point(194, 346);
            this.optionsCancel.Name = "optionsCancel";
            this.optionsCancel.Size = new System.Drawing.Size(75, 23);
            this.optionsCancel.TabIndex = 2;
            this.optionsCancel.Text = "Cancel";
            this.optionsCancel.UseVisualStyleBackColor = true;
            // 
            // optionsPictureBox
            // 
            this.optionsPictureBox.Location = new System.Drawing.Point(8, 8);
            this.optionsPictureBox.Name = "optionsPictureBox";
            this.optionsPictureBox.Size = new System.Drawing.Size(32, 32);
            this.optionsPictureBox.TabIndex = 3;
            this.optionsPictureBox.TabStop = false;
            // 
            // animateCapturesCheckBox
            // 
            this.animateCapturesCheckBox.AutoSize = true;
            this.animateCapturesCheckBox.Location = new System.Drawing.Point(29, 220);
            this.animateCapturesCheckBox.Name = "animateCapturesCheckBox";
            this.animateCapturesCheckBox.Size = new System.Drawing.Size(109, 17);
            this.animateCapturesCheckBox.TabIndex = 6;
            this.animateCapturesCheckBox.Text = "Animate Captures";
            this.animateCapturesCheckBox.UseVisualStyleBackColor = true;
            // 
            // MoveAnimationGroupBox
            // 
            this.MoveAnimationGroupBox.Controls.Add(this.animateMovesCheckBox);
            this.MoveAnimationGroupBox.Controls.Add(this.animateFirstMoveRadioButton);
            this.MoveAnimationGroupBox.Controls.Add(this.animateAllMovesRadioButton);
            this.MoveAnimationGroupBox.Location = new System.Drawing.Point(9, 24);
            this.MoveAnimationGroupBox.Name = "MoveAnimationGroupBox";
            this.MoveAnimationGroupBox.Size = new System.Drawing.Size(250, 88);
            this.MoveAnimationGroupBox.TabIndex = 7;
            this.MoveAnimationGroupBox.TabStop = false;
            this.MoveAnimationGroupBox.Text = "Piece Movement";
            // 
            // animateMovesCheckBox
            // 
            this.animateMovesCheckBox.AutoSize = true;
            this.animateMovesCheckBox.Location = new System.Drawing.Point(20, 20);
            this.animateMovesCheckBox.Name = "animateMovesCheckBox";
            this.animateMovesCheckBox.Size = new System.Drawing.Size(147, 17);
            this.animateMovesCheckBox.TabIndex = 10;
            this.animateMovesCheckBox.Text = "Animate Piece Movement";
            this.animateMovesCheckBox.UseVisualStyleBackColor = true;
            this.animateMovesCheckBox.CheckedChanged += new System.EventHandler(this.animateMovesCheckBox_CheckedChanged);
            // 
            // animateFirstMoveRadioButton
            // 
            this.animateFirstMoveRadioButton.AutoSize = true;
            this.animateFirstMoveRadioButton.Enabled = false;
            this.animateFirstMoveRadioButton.Location = new System.Drawing.Point(43, 40);
            this.animateFirstMoveRadioButton.Name = "animateFirstMoveRadioButton";
            this.animateFirstMoveRadioButton.Size = new System.Drawing.Size(192, 17);
            this.animateFirstMoveRadioButton.TabIndex = 8;
            this.animateFirstMoveRadioButton.TabStop = true;
            this.animateFirstMoveRadioButton.Text = "Animate First Piece Movement Only";
            this.animateFirstMoveRadioButton.UseVisualStyleBackColor = true;
            // 
            // animateAllMovesRadioButton
            // 
            this.animateAllMovesRadioButton.AutoSize = true;
            this.animateAllMovesRadioButton.Enabled = false;
            this.animateAllMovesRadioButton.Location = new System.Drawing.Point(43, 63);
            this.animateAllMovesRadioButton.Name = "animateAllMovesRadioButton";
            this.animateAllMovesRadioButton.Size = new System.Drawing.Size(165, 17);
            this.animateAllMovesRadioButton.TabIndex = 9;
            this.animateAllMovesRadioButton.TabStop = true;
            this.animateAllMovesRadioButton.Text = "Animate All Piece Movements";
            this.animateAllMovesRadioButton.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.MoveAnimationGroupBox);
            this.groupBox1.Controls.Add(this.animateCapturesCheckBox);
            this.groupBox1.Location = new System.Drawing.Point(25, 47);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(268, 245);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Animation Within a Move";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.animateCreationsCheckBox);
            this.groupBox2.Controls.Add(this.animateFirstCreationRadioButton);
            this.groupBox2.Controls.Add(this.animateAllCreationsRadioButton);
            this.groupBox2.Location = new System.Drawing.Point(9, 118);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(250, 89);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Piece Creation";
            // 
            // animateCreationsCheckBox
            // 
            this.animateCreationsCheckBox.AutoSize = true;
            this.animateCreationsCheckBox.Location = new System.Drawing.Point(20, 20);
            this.animateCreationsCheckBox.Name = "animateCreationsCheckBox";
            this.animateCreationsCheckBox.Size = new System.Drawing.Size(136, 17);
            this.animateCreationsCheckBox.TabIndex = 10;
            this.animateCreationsCheckBox.Text = "Animate Piece Creation";
            this.animateCreationsCheckBox.UseVisualStyleBackColor = true;
            this.animateCreationsCheckBox.CheckedChanged += new System.EventHandler(this.animateCreationsCheckBox_CheckedChanged);
            // 
            // animateFirstCreationRadioButton
            // 
            this.animateFirstCreationRadioButton.AutoSize = true;
            this.animateFirstCreationRadioButton.Enabled = false;
            this.animateFirstCreationRadioButton.Location = new System.Drawing.Point(43, 40);
            this.animateFirstCreationRadioButton.Name = "animateFirstCreationRadioButton";
            this.animateFirstCreationRadioButton.Size = new System.Drawing.Size(193, 18);
            this.animateFirstCreationRadioButton.TabIndex = 8;
            this.animateFirstCreationRadioButton.TabStop = true;
            this.animateFirstCreationRadioButton.Text = "Animate First Piece Creation Only";
            this.animateFirstCreationRadioButton.UseCompatibleTextRendering = true;
            this.animateFirstCreationRadioButton.UseVisualStyleBackColor = true;
            // 
            // animateAllCreationsRadioButton
            // 
            this.animateAllCreationsRadioButton.AutoSize = true;
            this.animateAllCreationsRadioButton.Enabled = false;
            this.animateAllCreationsRadioButton.Location = new System.Drawing.Point(43, 63);
            this.animateAllCreationsRadioButton.Name = "animateAllCreationsRadioButton";
            this.animateAllCreationsRadioButton.Size = new System.Drawing.Size(154, 17);
            this.animateAllCreationsRadioButton.TabIndex = 9;
            this.animateAllCreationsRadioButton.TabStop = true;
            this.animateAllCreationsRadioButton.Text = "Animate All Piece Creations";
            this.animateAllCreationsRadioButton.UseVisualStyleBackColor = true;
            // 
            // Options
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(317, 390);
            this.Controls.Add(this.optionsPictureBox);
            this.Controls.Add(this.optionsCancel);
            this.Controls.Add(this.optionsOK);
            this.Controls.Add(this.highlightMovableCheckBox);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Options";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            ((System.ComponentModel.ISupportInitialize)(this.optionsPictureBox)).EndInit();
            this.MoveAnimationGroupBox.ResumeLayout(false);
            this.MoveAnimationGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// Never assigned, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Options(bool animateMoves, bool animateAllMoves, bool animateCreations, bool animateAllCreations, bool animateCaptures, bool highlightMovable)
        {
            // The controls must exist before the values below are assigned.
            InitializeComponent();

            this.animateMovesCheckBox.Checked = animateMoves;
            // The enabled state is copied explicitly, so the result does not depend on whether the
            // assignment above raised CheckedChanged.
            this.animateFirstMoveRadioButton.Enabled = animateMovesCheckBox.Checked;
            this.animateAllMovesRadioButton.Enabled = animateMovesCheckBox.Checked;
            // Exactly one radio button of the pair ends up checked; animateAllMoves false selects
            // first-movement-only.
            this.animateFirstMoveRadioButton.Checked = !animateAllMoves;
            this.animateAllMovesRadioButton.Checked = animateAllMoves;

            this.animateCreationsCheckBox.Checked = animateCreations;
            this.animateFirstCreationRadioButton.Enabled = animateCreationsCheckBox.Checked;
            this.animateAllCreationsRadioButton.Enabled = animateCreationsCheckBox.Checked;
            this.animateFirstCreationRadioButton.Checked = !animateAllCreations;
            this.animateAllCreationsRadioButton.Checked = animateAllCreations;

            this.animateCapturesCheckBox.Checked = animateCaptures;
            this.highlightMovableCheckBox.Checked = highlightMovable;

            // The icon is an embedded resource loaded through Resources.LoadBitmap.
            this.optionsPictureBox.Image = Resources.LoadBitmap("Cog32.png");
        }

        public bool AnimateMoves
        {
            get
            {
                return animateMovesCheckBox.Checked;
            }
        }

        /// <summary>
        /// Reports the radio state even when the checkbox is off; AnimateMoves decides whether it
        /// applies.
        /// </summary>
        public bool AnimateAllMoves
        {
            get
            {
                return animateAllMovesRadioButton.Checked;
            }
        }

        public bool AnimateCreations
        {
            get
            {
                return animateCreationsCheckBox.Checked;
            }
        }

        /// <summary>
        /// Like AnimateAllMoves, this is meaningful only while AnimateCreations is true.
        /// </summary>
        public bool AnimateAllCreations
        {
            get 
            { 
                return animateAllCreationsRadioButton.Checked;
            }
        }

        public bool AnimateCaptures
        {
            get { 
                return animateCapturesCheckBox.Checked; 
            }
        }

        public bool HighlightMovable
        {
            get { 
                return highlightMovableCheckBox.Checked; 
            }
        }

        /// <summary>
        /// The radio buttons keep their checked state while disabled, so an earlier choice returns
        /// when animation is turned back on.
        /// </summary>
        private void animateMovesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            animateFirstMoveRadioButton.Enabled = animateMovesCheckBox.Checked;
            animateAllMovesRadioButton.Enabled = animateMovesCheckBox.Checked;
        }

        private void animateCreationsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            animateFirstCreationRadioButton.Enabled = animateCreationsCheckBox.Checked;
            animateAllCreationsRadioButton.Enabled = animateCreationsCheckBox.Checked;
        }

    }
}
