namespace TeachMe.Application.Forms.Options
{
	partial class Import
	{
		/// <summary> 
		/// Требуется переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный в конструкторе компонентов

		/// <summary> 
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Import));
			this.captionGroup1 = new TeachMe.Application.Controls.CaptionGroup();
			this.trackBarLabel1 = new TeachMe.Application.Controls.TrackBarLabel();
			this.tbMinimalWordLen = new System.Windows.Forms.TrackBar();
			this.label3 = new System.Windows.Forms.Label();
			this.cbUseRegExForExcludedWords = new System.Windows.Forms.CheckBox();
			this.tbImportExcludes = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.captionGroup1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbMinimalWordLen)).BeginInit();
			this.SuspendLayout();
			// 
			// captionGroup1
			// 
			resources.ApplyResources(this.captionGroup1, "captionGroup1");
			this.captionGroup1.Controls.Add(this.trackBarLabel1);
			this.captionGroup1.Controls.Add(this.tbMinimalWordLen);
			this.captionGroup1.Controls.Add(this.label3);
			this.captionGroup1.Controls.Add(this.cbUseRegExForExcludedWords);
			this.captionGroup1.Controls.Add(this.tbImportExcludes);
			this.captionGroup1.Controls.Add(this.label2);
			this.captionGroup1.Name = "captionGroup1";
			// 
			// trackBarLabel1
			// 
			resources.ApplyResources(this.trackBarLabel1, "trackBarLabel1");
			this.trackBarLabel1.Name = "trackBarLabel1";
			this.trackBarLabel1.TrackBar = this.tbMinimalWordLen;
			// 
			// tbMinimalWordLen
			// 
			resources.ApplyResources(this.tbMinimalWordLen, "tbMinimalWordLen");
			this.tbMinimalWordLen.Minimum = 1;
			this.tbMinimalWordLen.Name = "tbMinimalWordLen";
			this.tbMinimalWordLen.TickStyle = System.Windows.Forms.TickStyle.None;
			this.tbMinimalWordLen.Value = 1;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// cbUseRegExForExcludedWords
			// 
			resources.ApplyResources(this.cbUseRegExForExcludedWords, "cbUseRegExForExcludedWords");
			this.cbUseRegExForExcludedWords.Name = "cbUseRegExForExcludedWords";
			this.cbUseRegExForExcludedWords.UseVisualStyleBackColor = true;
			// 
			// tbImportExcludes
			// 
			resources.ApplyResources(this.tbImportExcludes, "tbImportExcludes");
			this.tbImportExcludes.Name = "tbImportExcludes";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// Import
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.captionGroup1);
			this.Name = "Import";
			this.captionGroup1.ResumeLayout(false);
			this.captionGroup1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbMinimalWordLen)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private TeachMe.Application.Controls.CaptionGroup captionGroup1;
		private System.Windows.Forms.CheckBox cbUseRegExForExcludedWords;
		private System.Windows.Forms.TextBox tbImportExcludes;
		private System.Windows.Forms.Label label2;
		private Controls.TrackBarLabel trackBarLabel1;
		private System.Windows.Forms.TrackBar tbMinimalWordLen;
		private System.Windows.Forms.Label label3;
	}
}
