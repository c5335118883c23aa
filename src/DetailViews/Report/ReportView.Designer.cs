namespace Garvanex.Shell.Views.DetailViews.Report
{
public partial class ReportView:Garvanex.Shell.Views.DetailViews.CSGarvanexObjectView
{
#region Machine generated code
#pragma warning disable 169
private System.ComponentModel.IContainer components;
#pragma warning restore
protected override void Dispose(bool disposing)
{
	if (disposing && (this.components != null))
		this.components.Dispose();
	base.Dispose(disposing);
}
private void InitializeComponent()
{
	this.SuspendLayout();
	// 
	// GlobalEventView
	// 
	this.Name = "GlobalEventView";
	this.ResumeLayout(false);
	this.PerformLayout();
}
#endregion //////////////////////////////////////////
}
}
