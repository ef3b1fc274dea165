using CUFFileModifier.Properties;
namespace CUFFileModifier
{
	partial class CUFFileModifierMainForm
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Windows フォーム デザイナで生成されたコード
		
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUFFileModifierMainForm));
			this.ExecuteButton = new System.Windows.Forms.Button();
			this.FontListBox = new System.Windows.Forms.ComboBox();
			this.StopButton = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.InFilePathSelect = new System.Windows.Forms.Button();
			this.InFilePath = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.OutFilePath = new System.Windows.Forms.TextBox();
			this.OutFilePathSelect = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.FontInfoLavel = new System.Windows.Forms.Label();
			this.logText = new System.Windows.Forms.TextBox();
			this.bgWorker = new System.ComponentModel.BackgroundWorker();
			this.processProgressBar = new System.Windows.Forms.ProgressBar();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// ExecuteButton
			// 
			this.ExecuteButton.Location = new System.Drawing.Point(12, 181);
			this.ExecuteButton.Name = "ExecuteButton";
			this.ExecuteButton.Size = new System.Drawing.Size(210, 25);
			this.ExecuteButton.TabIndex = 0;
			this.ExecuteButton.Text = "処理開始";
			this.ExecuteButton.UseVisualStyleBackColor = true;
			this.ExecuteButton.Click += new System.EventHandler(this.ExecuteButton_Click);
			// 
			// FontListBox
			// 
			this.FontListBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.FontListBox.FormattingEnabled = true;
			this.FontListBox.Location = new System.Drawing.Point(6, 18);
			this.FontListBox.MaxDropDownItems = 16;
			this.FontListBox.Name = "FontListBox";
			this.FontListBox.Size = new System.Drawing.Size(408, 20);
			this.FontListBox.TabIndex = 1;
			// 
			// StopButton
			// 
			this.StopButton.Location = new System.Drawing.Point(222, 181);
			this.StopButton.Name = "StopButton";
			this.StopButton.Size = new System.Drawing.Size(210, 25);
			this.StopButton.TabIndex = 0;
			this.StopButton.Text = "処理中断";
			this.StopButton.UseVisualStyleBackColor = true;
			this.StopButton.Click += new System.EventHandler(this.StopButton_Click);
			// 
			// InFilePathSelect
			// 
			this.InFilePathSelect.Location = new System.Drawing.Point(357, 18);
			this.InFilePathSelect.Name = "InFilePathSelect";
			this.InFilePathSelect.Size = new System.Drawing.Size(57, 19);
			this.InFilePathSelect.TabIndex = 0;
			this.InFilePathSelect.Text = "参照";
			this.InFilePathSelect.UseVisualStyleBackColor = true;
			this.InFilePathSelect.Click += new System.EventHandler(this.InFilePathSelectButton_Click);
			// 
			// InFilePath
			// 
			this.InFilePath.AllowDrop = true;
			this.InFilePath.Location = new System.Drawing.Point(6, 18);
			this.InFilePath.Name = "InFilePath";
			this.InFilePath.ReadOnly = true;
			this.InFilePath.Size = new System.Drawing.Size(345, 19);
			this.InFilePath.TabIndex = 2;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.InFilePath);
			this.groupBox1.Controls.Add(this.InFilePathSelect);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(420, 52);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "【入力】既存のCUFファイルを保存した場所";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.OutFilePath);
			this.groupBox2.Controls.Add(this.OutFilePathSelect);
			this.groupBox2.Location = new System.Drawing.Point(12, 70);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(420, 52);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "【出力】作成するCUFファイルの保存先";
			// 
			// OutFilePath
			// 
			this.OutFilePath.AllowDrop = true;
			this.OutFilePath.Location = new System.Drawing.Point(6, 18);
			this.OutFilePath.Name = "OutFilePath";
			this.OutFilePath.ReadOnly = true;
			this.OutFilePath.Size = new System.Drawing.Size(345, 19);
			this.OutFilePath.TabIndex = 2;
			// 
			// OutFilePathSelect
			// 
			this.OutFilePathSelect.Location = new System.Drawing.Point(357, 18);
			this.OutFilePathSelect.Name = "OutFilePathSelect";
			this.OutFilePathSelect.Size = new System.Drawing.Size(57, 19);
			this.OutFilePathSelect.TabIndex = 0;
			this.OutFilePathSelect.Text = "参照";
			this.OutFilePathSelect.UseVisualStyleBackColor = true;
			this.OutFilePathSelect.Click += new System.EventHandler(this.OutFilePathSelectButton_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.FontInfoLavel);
			this.groupBox3.Controls.Add(this.FontListBox);
			this.groupBox3.Location = new System.Drawing.Point(12, 128);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(420, 46);
			this.groupBox3.TabIndex = 4;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "使用するフォント（※プロポーショナルフォント推奨）";
			// 
			// FontInfoLavel
			// 
			this.FontInfoLavel.AutoSize = true;
			this.FontInfoLavel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.FontInfoLavel.Location = new System.Drawing.Point(6, 15);
			this.FontInfoLavel.Name = "FontInfoLavel";
			this.FontInfoLavel.Size = new System.Drawing.Size(0, 12);
			this.FontInfoLavel.TabIndex = 2;
			// 
			// logText
			// 
			this.logText.AcceptsReturn = true;
			this.logText.Location = new System.Drawing.Point(12, 238);
			this.logText.MaxLength = 0;
			this.logText.Multiline = true;
			this.logText.Name = "logText";
			this.logText.ReadOnly = true;
			this.logText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.logText.Size = new System.Drawing.Size(420, 125);
			this.logText.TabIndex = 5;
			// 
			// bgWorker
			// 
			this.bgWorker.WorkerReportsProgress = true;
			this.bgWorker.WorkerSupportsCancellation = true;
			this.bgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorker_DoWork);
			this.bgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgWorker_ProgressChanged);
			this.bgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWorker_RunWorkerCompleted);
			// 
			// processProgressBar
			// 
			this.processProgressBar.Location = new System.Drawing.Point(12, 212);
			this.processProgressBar.Name = "processProgressBar";
			this.processProgressBar.Size = new System.Drawing.Size(420, 20);
			this.processProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.processProgressBar.TabIndex = 6;
			// 
			// CUFFileModifierMainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(444, 375);
			this.Controls.Add(this.processProgressBar);
			this.Controls.Add(this.logText);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.StopButton);
			this.Controls.Add(this.ExecuteButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "CUFFileModifierMainForm";
			this.Text = "CUFFileModifier";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private System.Windows.Forms.Button ExecuteButton;
		private System.Windows.Forms.ComboBox FontListBox;
		private System.Windows.Forms.Button StopButton;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.Button InFilePathSelect;
		private System.Windows.Forms.TextBox InFilePath;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox OutFilePath;
		private System.Windows.Forms.Button OutFilePathSelect;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.ComponentModel.BackgroundWorker bgWorker;
		private System.Windows.Forms.ProgressBar processProgressBar;
		private System.Windows.Forms.TextBox logText;
		private System.Windows.Forms.Label FontInfoLavel;
	}
}
