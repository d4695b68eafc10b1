/*
 * Pairs a game-definition player with a flag for computer control, and provides a dialog in which
 * the user picks the sides they will play from a multi-select list. Sides are added with AddSide
 * and preselected when they are not computer-controlled. Pressing OK copies the selected Player
 * objects into SideSelections, which stays null if OK was never pressed.
 */
using System;
using System.Windows.Forms;

using GameDefinitions;

namespace Axiom
{
    public class Player
    {
        GameDefinitions.Player playerType;
        bool isComputer;

        /// <summary>
        /// Every new player starts as human until IsComputer is set.
        /// </summary>
        public Player(GameDefinitions.Player playerType)
        {
            this.playerType = playerType;
            this.isComputer = false;
        }

        public GameDefinitions.Player Type
        {
            get
            {
                return playerType;
            }
        }

        public bool IsComputer
        {
            get
            {
                return isComputer;
            }
            set
            {
                isComputer = value;
            }
        }

        /// <summary>
        /// The list box shows each side by this text.
        /// </summary>
        public override string ToString()
        {
            return Type.Name;
        }
    }

    public class ChooseSides : Form
    {
        System.Collections.ArrayList sideSelections;

        private ListBox playerList;
        private System.Windows.Forms.Button chooseSidesOK;
        private System.Windows.Forms.Button chooseSidesCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox chooseSidesPictureBox;
        private System.ComponentModel.IContainer components = null;

        public ChooseSides()
        {
            MinimizeBox = false;
            MaximizeBox = false;

            InitializeComponent();

            this.chooseSidesPictureBox.Image = Resources.LoadBitmap("Users32x32.png");

            this.CenterToParent();
        }

        public void AddSide(Player side)
        {
            playerList.Items.Add(side);
            // Selects the row just added when the side is human, so the dialog opens with the
            // current human sides already selected.
            playerList.SetSelected(playerList.Items.Count - 1, !side.IsComputer);
        }

        public System.Collections.ArrayList SideSelections
        {
            get
            {
                return sideSelections;
            }
        }

        private void chooseSidesOK_Click(object sender, EventArgs e)
        {
            // Copies the selection when OK is pressed; Cancel leaves the earlier value in place.
            sideSelections = new System.Collections.ArrayList(playerList.SelectedItems);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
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
        /// MultiSimple lets each click toggle one side, so several sides, or none, can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseSides));
            this.playerList = new System.Windows.Forms.ListBox();
            this.chooseSidesOK = new System.Windows.Forms.Button();
            this.chooseSidesCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.chooseSidesPictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.chooseSidesPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // playerList
            // 
            this.playerList.FormattingEnabled = true;
            this.playerList.Location = new System.Drawing.Point(36, 59);
            this.playerList.Name = "playerList";
            this.playerList.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.playerList.Size = new System.Drawing.Size(219, 147);
            this.playerList.TabIndex = 0;
            // 
            // chooseSidesOK
            // 
            this.chooseSidesOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.chooseSidesOK.Location = new System.Drawing.Point(36, 231);
            this.chooseSidesOK.Name = "chooseSidesOK";
            this.chooseSidesOK.Size = new System.Drawing.Size(75, 23);
            this.chooseSidesOK.TabIndex = 2;
            this.chooseSidesOK.Text = "OK";
            this.chooseSidesOK.UseVisualStyleBackColor = true;
            this.chooseSidesOK.Click += new System.EventHandler(this.chooseSidesOK_Click);
            // 
            // chooseSidesCancel
            // 
            this.chooseSidesCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.chooseSidesCancel.Location = new System.Drawing.Point(180, 231);
            this.chooseSidesCancel.Name = "chooseSidesCancel";
            this.chooseSidesCancel.Size = new System.Drawing.Size(75, 23);
            this.chooseSidesCancel.TabIndex = 3;
            this.chooseSidesCancel.Text = "Cancel";
            this.chooseSidesCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(57, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(192, 26);
            this.label1.TabIndex = 4;
            this.label1.Text = "Select the side(s) you will play.  The\r\ncomputer will play the remaining side(s).";
            // 
            // chooseSidesPictureBox
            // 
            this.chooseSidesPictureBox.Location = new System.Drawing.Point(8, 8);
            this.chooseSidesPictureBox.Name = "chooseSidesPictureBox";
            this.chooseSidesPictureBox.Size = new System.Drawing.Size(32, 32);
            this.chooseSidesPictureBox.TabIndex = 5;
            this.chooseSidesPictureBox.TabStop = false;
            // 
            // ChooseSides
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.chooseSidesPictureBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chooseSidesCancel);
            this.Controls.Add(this.chooseSidesOK);
            this.Controls.Add(this.playerList);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseSides";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Choose Sides";
            ((System.ComponentModel.ISupportInitialize)(this.chooseSidesPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
