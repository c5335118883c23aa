/*
 * Sets up the mail server object view. It registers one Details page whose activator builds a
 * MailServerDetailView bound to a new MailServerDetailViewModel, and it assigns a
 * MailServerViewModel that registers the same page type.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Garvanex.Shell.EntityImage;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views;
using Garvanex.Shell.Views.DetailViews.User;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews.MailServer
{
	public class MailServerView : CSGarvanexObjectView
	{
		private IContainer components;

		public MailServerView()
		{
			this.InitializeComponent();
			// The activator is a lambda, so each activation builds a new wrapper, view and view
			// model instead of reusing one.
			base.ViewInfos.Add(PageViewType.Details, new ViewInfo()
			{
				Text = Resources.MailServerView_Text,
				Image = ImageHelper.GetImage16(ImageType.SettingsWithCircle),
				Activator = () => new ViewWrapper()
				{
					View = new MailServerDetailView()
					{
						ViewModel = new MailServerDetailViewModel(),
						Margin = new Padding(0)
					},
					Caption = Resources.MailServerView_Caption
				}
			});
			base.ViewModel = new MailServerViewModel();
		}

		protected override void Dispose(bool disposing)
		{
			// The designer container is disposed only on an explicit dispose, while base disposal
			// runs in both cases.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(UserView));
			base.SuspendLayout();
			//
			// UserView
			//
			componentResourceManager.ApplyResources(this, "$this");
			base.Name = "UserView";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
