namespace MESUtils
{
    partial class FormUserCheck
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labUserCode = new System.Windows.Forms.Label();
            this.labResCode = new System.Windows.Forms.Label();
            this.tbResCode = new System.Windows.Forms.TextBox();
            this.tbUserCode = new System.Windows.Forms.TextBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.labPassword = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.labTip = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labUserCode
            // 
            this.labUserCode.AutoSize = true;
            this.labUserCode.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labUserCode.Location = new System.Drawing.Point(72, 123);
            this.labUserCode.Name = "labUserCode";
            this.labUserCode.Size = new System.Drawing.Size(69, 15);
            this.labUserCode.TabIndex = 0;
            this.labUserCode.Text = "User Code";
            // 
            // labResCode
            // 
            this.labResCode.AutoSize = true;
            this.labResCode.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labResCode.Location = new System.Drawing.Point(74, 199);
            this.labResCode.Name = "labResCode";
            this.labResCode.Size = new System.Drawing.Size(63, 15);
            this.labResCode.TabIndex = 1;
            this.labResCode.Text = "Res Code";
            // 
            // tbResCode
            // 
            this.tbResCode.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tbResCode.Location = new System.Drawing.Point(159, 196);
            this.tbResCode.Name = "tbResCode";
            this.tbResCode.Size = new System.Drawing.Size(190, 23);
            this.tbResCode.TabIndex = 3;
            // 
            // tbUserCode
            // 
            this.tbUserCode.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tbUserCode.Location = new System.Drawing.Point(159, 120);
            this.tbUserCode.Name = "tbUserCode";
            this.tbUserCode.Size = new System.Drawing.Size(190, 23);
            this.tbUserCode.TabIndex = 1;
            // 
            // btnLogin
            // 
            this.btnLogin.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnLogin.Location = new System.Drawing.Point(274, 309);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.TabIndex = 4;
            this.btnLogin.Text = "Login";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnExit
            // 
            this.btnExit.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnExit.ForeColor = System.Drawing.Color.Red;
            this.btnExit.Location = new System.Drawing.Point(75, 309);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(91, 23);
            this.btnExit.TabIndex = 5;
            this.btnExit.Text = "Skip Login";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // labPassword
            // 
            this.labPassword.AutoSize = true;
            this.labPassword.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labPassword.Location = new System.Drawing.Point(74, 161);
            this.labPassword.Name = "labPassword";
            this.labPassword.Size = new System.Drawing.Size(63, 15);
            this.labPassword.TabIndex = 4;
            this.labPassword.Text = "Password";
            // 
            // tbPassword
            // 
            this.tbPassword.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tbPassword.Location = new System.Drawing.Point(159, 158);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(190, 23);
            this.tbPassword.TabIndex = 2;
            // 
            // labTip
            // 
            this.labTip.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labTip.ForeColor = System.Drawing.Color.Red;
            this.labTip.Location = new System.Drawing.Point(75, 234);
            this.labTip.Name = "labTip";
            this.labTip.Size = new System.Drawing.Size(274, 57);
            this.labTip.TabIndex = 6;
            this.labTip.Text = "label1";
            this.labTip.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labTip.Visible = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(116, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(193, 39);
            this.label1.TabIndex = 7;
            this.label1.Text = "MES System Login";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FormUserCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(425, 371);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labTip);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.labPassword);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.tbResCode);
            this.Controls.Add(this.tbUserCode);
            this.Controls.Add(this.labResCode);
            this.Controls.Add(this.labUserCode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUserCheck";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Login";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormUserCheck_FormClosing);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormUserCheck_KeyPress);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labUserCode;
        private System.Windows.Forms.Label labResCode;
        private System.Windows.Forms.TextBox tbResCode;
        private System.Windows.Forms.TextBox tbUserCode;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label labPassword;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label labTip;
        private System.Windows.Forms.Label label1;
    }
}
