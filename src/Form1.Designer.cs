namespace SendEmailDelay
{
    partial class Form1
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.lblMensaje = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.btnFacturaElectronica = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.btnFacture = new System.Windows.Forms.Button();
            this.btnSIIGO = new System.Windows.Forms.Button();
            this.btnSIIGO_NC = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Configuración";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 28);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(580, 200);
            this.textBox1.TabIndex = 1;
            // 
            // lblMensaje
            // 
            this.lblMensaje.AutoSize = true;
            this.lblMensaje.Location = new System.Drawing.Point(12, 238);
            this.lblMensaje.Name = "lblMensaje";
            this.lblMensaje.Size = new System.Drawing.Size(0, 13);
            this.lblMensaje.TabIndex = 11;
            this.lblMensaje.Visible = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(12, 262);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(190, 28);
            this.button1.TabIndex = 2;
            this.button1.Text = "Alertas vencimiento";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnFacturaElectronica
            // 
            this.btnFacturaElectronica.Location = new System.Drawing.Point(208, 262);
            this.btnFacturaElectronica.Name = "btnFacturaElectronica";
            this.btnFacturaElectronica.Size = new System.Drawing.Size(190, 28);
            this.btnFacturaElectronica.TabIndex = 3;
            this.btnFacturaElectronica.Text = "Factura electrónica";
            this.btnFacturaElectronica.UseVisualStyleBackColor = true;
            this.btnFacturaElectronica.Click += new System.EventHandler(this.btnFacturaElectronica_Click);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(404, 262);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(190, 28);
            this.button5.TabIndex = 4;
            this.button5.Text = "Factura electrónica SOAP";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(12, 296);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(190, 28);
            this.button3.TabIndex = 5;
            this.button3.Text = "Nota crédito";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(208, 296);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(190, 28);
            this.button4.TabIndex = 6;
            this.button4.Text = "Nota débito";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(404, 296);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(190, 28);
            this.button2.TabIndex = 7;
            this.button2.Text = "Prueba PDF";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // btnFacture
            // 
            this.btnFacture.Location = new System.Drawing.Point(12, 330);
            this.btnFacture.Name = "btnFacture";
            this.btnFacture.Size = new System.Drawing.Size(190, 28);
            this.btnFacture.TabIndex = 8;
            this.btnFacture.Text = "Facture";
            this.btnFacture.UseVisualStyleBackColor = true;
            this.btnFacture.Click += new System.EventHandler(this.btnFacture_Click);
            // 
            // btnSIIGO
            // 
            this.btnSIIGO.Location = new System.Drawing.Point(208, 330);
            this.btnSIIGO.Name = "btnSIIGO";
            this.btnSIIGO.Size = new System.Drawing.Size(190, 28);
            this.btnSIIGO.TabIndex = 9;
            this.btnSIIGO.Text = "SIIGO factura";
            this.btnSIIGO.UseVisualStyleBackColor = true;
            this.btnSIIGO.Click += new System.EventHandler(this.btnSIIGO_Click);
            // 
            // btnSIIGO_NC
            // 
            this.btnSIIGO_NC.Location = new System.Drawing.Point(404, 330);
            this.btnSIIGO_NC.Name = "btnSIIGO_NC";
            this.btnSIIGO_NC.Size = new System.Drawing.Size(190, 28);
            this.btnSIIGO_NC.TabIndex = 10;
            this.btnSIIGO_NC.Text = "SIIGO nota crédito";
            this.btnSIIGO_NC.UseVisualStyleBackColor = true;
            this.btnSIIGO_NC.Click += new System.EventHandler(this.btnSIIGO_NC_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(604, 368);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.lblMensaje);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnFacturaElectronica);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.btnFacture);
            this.Controls.Add(this.btnSIIGO);
            this.Controls.Add(this.btnSIIGO_NC);
            this.Name = "Form1";
            this.Text = "SendEmailDelay";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
