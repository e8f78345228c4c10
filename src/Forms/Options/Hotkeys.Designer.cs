namespace TeachMe.Application.Forms.Options
{
	partial class Hotkeys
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Hotkeys));
			this.grHotkeys = new TeachMe.Application.Controls.CaptionGroup();
			this.heCloseHotkey = new TeachMe.Application.Controls.HotkeyEdit();
			this.label2 = new System.Windows.Forms.Label();
			this.heTurboMode = new TeachMe.Application.Controls.HotkeyEdit();
			this.label1 = new System.Windows.Forms.Label();
			this.heCreateEntryHotkey = new TeachMe.Application.Controls.HotkeyEdit();
			this.heDisplayEntryHotkey = new TeachMe.Application.Controls.HotkeyEdit();
			this.label21 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.heSuspendHotkey = new TeachMe.Application.Controls.HotkeyEdit();
			this.label23 = new System.Windows.Forms.Label();
			this.grHotkeys.SuspendLayout();
			this.SuspendLayout();
			// 
			// grHotkeys
			// 
			resources.ApplyResources(this.grHotkeys, "grHotkeys");
			this.grHotkeys.Controls.Add(this.heCloseHotkey);
			this.grHotkeys.Controls.Add(this.label2);
			this.grHotkeys.Controls.Add(this.heTurboMode);
			this.grHotkeys.Controls.Add(this.label1);
			this.grHotkeys.Controls.Add(this.heCreateEntryHotkey);
			this.grHotkeys.Controls.Add(this.heDisplayEntryHotkey);
			this.grHotkeys.Controls.Add(this.label21);
			this.grHotkeys.Controls.Add(this.label22);
			this.grHotkeys.Controls.Add(this.heSuspendHotkey);
			this.grHotkeys.Controls.Add(this.label23);
			this.grHotkeys.From = System.Drawing.Color.LightYellow;
			this.grHotkeys.Name = "grHotkeys";
			this.grHotkeys.To = System.Drawing.Color.Transparent;
			// 
			// heCloseHotkey
			// 
			resources.ApplyResources(this.heCloseHotkey, "heCloseHotkey");
			this.heCloseHotkey.ErrorText = null;
			this.heCloseHotkey.Name = "heCloseHotkey";
			this.heCloseHotkey.TextChanged += new System.EventHandler(this.HotkeyChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// heTurboMode
			// 
			resources.ApplyResources(this.heTurboMode, "heTurboMode");
			this.heTurboMode.ErrorText = null;
			this.heTurboMode.Name = "heTurboMode";
			this.heTurboMode.TextChanged += new System.EventHandler(this.HotkeyChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// heCreateEntryHotkey
			// 
			resources.ApplyResources(this.heCreateEntryHotkey, "heCreateEntryHotkey");
			this.heCreateEntryHotkey.ErrorText = null;
			this.heCreateEntryHotkey.Name = "heCreateEntryHotkey";
			this.heCreateEntryHotkey.TextChanged += new System.EventHandler(this.HotkeyChanged);
			// 
			// heDisplayEntryHotkey
			// 
			resources.ApplyResources(this.heDisplayEntryHotkey, "heDisplayEntryHotkey");
			this.heDisplayEntryHotkey.ErrorText = null;
			this.heDisplayEntryHotkey.Name = "heDisplayEntryHotkey";
			this.heDisplayEntryHotkey.TextChanged += new System.EventHandler(this.HotkeyChanged);
			// 
			// label21
			// 
			resources.ApplyResources(this.label21, "label21");
			this.label21.Name = "label21";
			// 
			// label22
			// 
			resources.ApplyResources(this.label22, "label22");
			this.label22.Name = "label22";
			// 
			// heSuspendHotkey
			// 
			resources.ApplyResources(this.heSuspendHotkey, "heSuspendHotkey");
			this.heSuspendHotkey.ErrorText = null;
			this.heSuspendHotkey.Name = "heSuspendHotkey";
			this.heSuspendHotkey.TextChanged += new System.EventHandler(this.HotkeyChanged);
			// 
			// label23
			// 
			resources.ApplyResources(this.label23, "label23");
			this.label23.Name = "label23";
			// 
			// Hotkeys
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grHotkeys);
			this.Name = "Hotkeys";
			this.grHotkeys.ResumeLayout(false);
			this.grHotkeys.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
		private Controls.CaptionGroup grHotkeys;
		private Controls.HotkeyEdit heCloseHotkey;
		private Controls.HotkeyEdit heCreateEntryHotkey;
		private Controls.HotkeyEdit heDisplayEntryHotkey;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label22;
		private Controls.HotkeyEdit heSuspendHotkey;
		private System.Windows.Forms.Label label23;
		private Controls.HotkeyEdit heTurboMode;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
	}
}
