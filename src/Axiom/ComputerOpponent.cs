/*
 * Dialog for choosing the computer opponent's thinking time, strength and variety with three track
 * bars. The constructor reads the current values from Settings, optionally replaces the time
 * labels and the static time table from Settings, and positions each bar. Scrolling a bar updates
 * the matching field, and the read-only properties expose those fields. Nothing here writes back
 * to Settings, so the chosen values leave only through the three properties.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Axiom
{
	/// <summary>
	/// Summary description for ComputerOpponent.
	/// </summary>
	public class ComputerOpponent : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TrackBar thinkingTimeTrackBar;
		private System.Windows.Forms.TrackBar strengthTrackBar;
		private System.Windows.Forms.TrackBar varietyTrackBar;
		private System.Windows.Forms.Button computerOpponentOK;
		public  System.Windows.Forms.Button computerOpponentCancel;
		private System.Windows.Forms.Label thinkingTimeLabel;
		private System.Windows.Forms.Label strengthLabel;
		private System.Windows.Forms.Label varietyLabel;
		private System.Windows.Forms.Label lowLabel;
		private System.Windows.Forms.Label highLabel;
		private System.Windows.Forms.Label timeScaleLabel;
		private System.Windows.Forms.Label timeUnitsLabel;
		private System.Windows.Forms.PictureBox computerOpponentPictureBox;
		/// <summary>
		/// Milliseconds for each of the 11 thinking-time positions, from 1 s up to 3 min, then 0
		/// for the last; the table is static, so a replacement loaded from Settings also holds for
		/// later dialogs.
		/// </summary>
		private static int[] thinkingTimes = {1000,2000,3000,5000,10000,15000,30000,60000,
												  2*60000,3*60000,0};
		private int thinkingTime;
		private int strength;
		private int variety;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof(ComputerOpponent));
			this.thinkingTimeTrackBar = new System.Windows.Forms.TrackBar ();
			this.strengthTrackBar = new System.Windows.Forms.TrackBar ();
			this.varietyTrackBar = new System.Windows.Forms.TrackBar ();
			this.computerOpponentOK = new System.Windows.Forms.Button ();
			this.computerOpponentCancel = new System.Windows.Forms.Button ();
			this.thinkingTimeLabel = new System.Windows.Forms.Label ();
			this.strengthLabel = new System.Windows.Forms.Label ();
			this.varietyLabel = new System.Windows.Forms.Label ();
			this.lowLabel = new System.Windows.Forms.Label ();
			this.highLabel = new System.Windows.Forms.Label ();
			this.timeScaleLabel = new System.Windows.Forms.Label ();
			this.timeUnitsLabel = new System.Windows.Forms.Label ();
			this.computerOpponentPictureBox = new System.Windows.Forms.PictureBox ();
			((System.ComponentModel.ISupportInitialize)(this.thinkingTimeTrackBar)).BeginInit ();
			((System.ComponentModel.ISupportInitialize)(this.strengthTrackBar)).BeginInit ();
			((System.ComponentModel.ISupportInitialize)(this.varietyTrackBar)).BeginInit ();
			((System.ComponentModel.ISupportInitialize)(this.computerOpponentPictureBox)).BeginInit ();
			this.SuspendLayout ();
			// 
			// thinkingTimeTrackBar
			// 
			this.thinkingTimeTrackBar.Location = new System.Drawing.Point (99, 38);
			this.thinkingTimeTrackBar.Name = "thinkingTimeTrackBar";
			this.thinkingTimeTrackBar.Size = new System.Drawing.Size (263, 45);
			this.thinkingTimeTrackBar.TabIndex = 0;
			this.thinkingTimeTrackBar.Scroll += new System.EventHandler (this.thinkingTimeTrackBar_Scroll);
			// 
			// strengthTrackBar
			// 
			this.strengthTrackBar.Location = new System.Drawing.Point (99, 114);
			this.strengthTrackBar.Name = "strengthTrackBar";
			this.strengthTrackBar.Size = new System.Drawing.Size (263, 45);
			this.strengthTrackBar.TabIndex = 1;
			this.strengthTrackBar.Scroll += new System.EventHandler (this.strengthTrackBar_Scroll);
			// 
			// varietyTrackBar
			// 
			this.varietyTrackBar.Location = new System.Drawing.Point (99, 172);
			this.varietyTrackBar.Name = "varietyTrackBar";
			this.varietyTrackBar.Size = new System.Drawing.Size (263, 45);
			this.varietyTrackBar.TabIndex = 2;
			this.varietyTrackBar.Scroll += new System.EventHandler (this.varietyTrackBar_Scroll);
			// 
			// computerOpponentOK
			// 
			this.computerOpponentOK.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			this.computerOpponentOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.computerOpponentOK.Location = new System.Drawing.Point (109, 236);
			this.computerOpponentOK.Name = "computerOpponentOK";
			this.computerOpponentOK.Size = new System.Drawing.Size (80, 22);
			this.computerOpponentOK.TabIndex = 4;
			this.computerOpponentOK.Text = "OK";
			this.computerOpponentOK.UseVisualStyleBackColor = true;
			// 
			// computerOpponentCancel
			// 
			this.computerOpponentCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.computerOpponentCancel.Location = new System.Drawing.Point (273, 236);
			this.computerOpponentCancel.Name = "computerOpponentCancel";
			this.computerOpponentCancel.Size = new System.Drawing.Size (80, 22);
			this.computerOpponentCancel.TabIndex = 5;
			this.computerOpponentCancel.Text = "Cancel";
			this.computerOpponentCancel.UseVisualStyleBackColor = true;
			// 
			// thinkingTimeLabel
			// 
			this.thinkingTimeLabel.AutoSize = true;
			this.thinkingTimeLabel.Location = new System.Drawing.Point (13, 57);
			this.thinkingTimeLabel.Name = "thinkingTimeLabel";
			this.thinkingTimeLabel.Size = new System.Drawing.Size (88, 15);
			this.thinkingTimeLabel.TabIndex = 6;
			this.thinkingTimeLabel.Text = "Thinking Time:";
			// 
			// strengthLabel
			// 
			this.strengthLabel.AutoSize = true;
			this.strengthLabel.Location = new System.Drawing.Point (39, 137);
			this.strengthLabel.Name = "strengthLabel";
			this.strengthLabel.Size = new System.Drawing.Size (56, 15);
			this.strengthLabel.TabIndex = 7;
			this.strengthLabel.Text = "Strength:";
			// 
			// varietyLabel
			// 
			this.varietyLabel.AutoSize = true;
			this.varietyLabel.Location = new System.Drawing.Point (48, 194);
			this.varietyLabel.Name = "varietyLabel";
			this.varietyLabel.Size = new System.Drawing.Size (46, 15);
			this.varietyLabel.TabIndex = 8;
			this.varietyLabel.Text = "Variety:";
			// 
			// lowLabel
			// 
			this.lowLabel.AutoSize = true;
			this.lowLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lowLabel.Location = new System.Drawing.Point (82, 20);
			this.lowLabel.Name = "lowLabel";
			this.lowLabel.Size = new System.Drawing.Size (30, 13);
			this.lowLabel.TabIndex = 9;
			this.lowLabel.Text = "Low";
			// 
			// highLabel
			// 
			this.highLabel.AutoSize = true;
			this.highLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.highLabel.Location = new System.Drawing.Point (346, 20);
			this.highLabel.Name = "highLabel";
			this.highLabel.Size = new System.Drawing.Size (33, 13);
			this.highLabel.TabIndex = 10;
			this.highLabel.Text = "High";
			// 
			// timeScaleLabel
			// 
			this.timeScaleLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.timeScaleLabel.Location = new System.Drawing.Point (103, 70);
			this.timeScaleLabel.Name = "timeScaleLabel";
			this.timeScaleLabel.Size = new System.Drawing.Size (325, 17);
			this.timeScaleLabel.TabIndex = 11;
			this.timeScaleLabel.Text = " 1      2     3      5    10   15   30     1     2     3       Forever";
			// 
			// timeUnitsLabel
			// 
			this.timeUnitsLabel.AutoSize = true;
			this.timeUnitsLabel.Location = new System.Drawing.Point (106, 87);
			this.timeUnitsLabel.Name = "timeUnitsLabel";
			this.timeUnitsLabel.Size = new System.Drawing.Size (216, 15);
			this.timeUnitsLabel.TabIndex = 13;
			this.timeUnitsLabel.Text = "Seconds                                       Minutes";
			// 
			// computerOpponentPictureBox
			// 
			this.computerOpponentPictureBox.Location = new System.Drawing.Point (9, 8);
			this.computerOpponentPictureBox.Name = "computerOpponentPictureBox";
			this.computerOpponentPictureBox.Size = new System.Drawing.Size (34, 31);
			this.computerOpponentPictureBox.TabIndex = 14;
			this.computerOpponentPictureBox.TabStop = false;
			// 
			// ComputerOpponent
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size (438, 287);
			this.Controls.Add (this.computerOpponentPictureBox);
			this.Controls.Add (this.timeUnitsLabel);
			this.Controls.Add (this.timeScaleLabel);
			this.Controls.Add (this.highLabel);
			this.Controls.Add (this.lowLabel);
			this.Controls.Add (this.varietyLabel);
			this.Controls.Add (this.strengthLabel);
			this.Controls.Add (this.thinkingTimeLabel);
			this.Controls.Add (this.computerOpponentCancel);
			this.Controls.Add (this.computerOpponentOK);
			this.Controls.Add (this.varietyTrackBar);
			this.Controls.Add (this.strengthTrackBar);
			this.Controls.Add (this.thinkingTimeTrackBar);
			this.Font = new System.Drawing.Font ("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ComputerOpponent";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Computer Opponent";
			((System.ComponentModel.ISupportInitialize)(this.thinkingTimeTrackBar)).EndInit ();
			((System.ComponentModel.ISupportInitialize)(this.strengthTrackBar)).EndInit ();
			((System.ComponentModel.ISupportInitialize)(this.varietyTrackBar)).EndInit ();
			((System.ComponentModel.ISupportInitialize)(this.computerOpponentPictureBox)).EndInit ();
			this.ResumeLayout (false);
			this.PerformLayout ();

		}
		#endregion

		public ComputerOpponent()
		{
			InitializeComponent();

			computerOpponentPictureBox.Image = Resources.LoadBitmap("Computer32x32.bmp");

			if(Settings.TimeScale!="")
				timeScaleLabel.Text = Settings.TimeScale;
			if(Settings.TimeUnits!="")
				timeUnitsLabel.Text = Settings.TimeUnits;
			if(Settings.TimeValues!="")
			{
				string[] rawTimesArray = Settings.TimeValues.Split(',');
				// Only a list of exactly 11 numbers replaces the table, so no track bar position is
				// left without a time; any other list keeps the current values.
				if(rawTimesArray.Length==11)
				{
					int[] times = new int[11];
					int i = 0;
					// i advances only on a successful parse, so any bad entry leaves i below 11
					// and the table unchanged; ten numbers and one word give i = 10.
					foreach(string s in rawTimesArray)
						if(int.TryParse(s, out times[i]))
							++i;
					if(i==11)
						times.CopyTo(thinkingTimes, 0);
				}			
			}

			thinkingTime = Settings.ThinkingTime;
			// Setting Value from code does not raise Scroll, so the fields keep the exact Settings
			// values even when the bar can only show the nearest position.
			thinkingTimeTrackBar.Value = ThinkingTimeToIndex(thinkingTime);

			strength = Settings.Strength;
			strengthTrackBar.Value = StrengthToIndex(strength);

			variety = Settings.Variety;
			// Variety is used directly as the bar position, so it must lie in the bar's default
			// 0–10 range, or the Value setter throws.
			varietyTrackBar.Value = variety;
			
			CenterToParent();
		}

		public int ThinkingTime
		{
			get
			{
				return thinkingTime;
			}
		}

		public int Strength
		{
			get
			{
				return strength;
			}
		}

		public int Variety
		{
			get
			{
				return variety;
			}
		}

		/// <summary>
		/// Returns the last position, 10, when the time is not in the table, as the track bar has
		/// no position past it.
		/// </summary>
		private int ThinkingTimeToIndex(int thinkingTime)
		{
			int index;
			for(index=0;index < thinkingTimes.Length-1;++index)
			{
				if(thinkingTimes[index]==thinkingTime)
					break;
			}
			return index;
		}

		/// <summary>
		/// Strength 1–10 maps to positions 0–9, and 290 maps to the last position, 10; strength 5
		/// gives position 4, and IndexToStrength reverses the mapping exactly.
		/// </summary>
		private int StrengthToIndex(int strength)
		{
			return ((strength==290)?10:strength-1);
		}

		private int IndexToStrength(int index)
		{
			return ((index==10)?290:index+1);
		}

		private void thinkingTimeTrackBar_Scroll(object sender, System.EventArgs e)
		{
			TrackBar tb = (TrackBar)sender;
			// The position indexes the 11-entry table directly; with the default table, position 3
			// gives 5000 ms.
			thinkingTime = thinkingTimes[tb.Value];
		}

		private void strengthTrackBar_Scroll(object sender, System.EventArgs e)
		{
			TrackBar tb = (TrackBar)sender;
			strength = IndexToStrength(tb.Value);
		}

		private void varietyTrackBar_Scroll(object sender, System.EventArgs e)
		{
			TrackBar tb = (TrackBar)sender;
			variety = tb.Value;
		}
			
	}
}
