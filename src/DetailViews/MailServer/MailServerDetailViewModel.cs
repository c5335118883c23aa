/*
 * Backs the mail server detail page. Load copies a CentralServer.MailServer into private fields,
 * the bound properties let the view edit those fields with change notification, and Save writes
 * them back onto a MailServer object. Validation rules added in the constructor check the title,
 * host, port, sender, aggregation values and password confirmation. Load has to run before
 * editing, because it fills the fields, sets the new-server flags and only then registers change
 * tracking. The aggregation time is divided by 1000 on load and multiplied by 1000 on save.
 */
using System;
using System.Runtime.CompilerServices;
using CentralServer;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Infrastructure.Validation;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.Map.Data;

namespace Garvanex.Shell.Views.DetailViews.MailServer
{
	public class MailServerDetailViewModel : TitleProviderResourcePageViewModel, ICSObjectPageViewModel, IGarvanexPageViewModel
	{
		private int _aggregationCount;

		/// <summary>
		/// Holds the server's AgregationTime divided by 1000; see Load and Save.
		/// </summary>
		private int _aggregationTime;

		private string _host;

		/// <summary>
		/// True when Save should write the password; a new server starts with it set.
		/// </summary>
		private bool _isSetPassword;

		private string _password;

		/// <summary>
		/// The confirmation entry: validation compares it with _password, but it is never saved or
		/// change-tracked.
		/// </summary>
		private string _password2;

		private int _port;

		private ICSObject _resource;

		private MailServerSecurityMode _securityMode;

		private string _sender;

		private string _username;

		public int AggregationCount
		{
			get
			{
				return this._aggregationCount;
			}
			[UsedImplicitly]
			set
			{
				base.SetProperty2<int>(ref this._aggregationCount, value, "AggregationCount");
			}
		}

		public int AggregationTime
		{
			get
			{
				return this._aggregationTime;
			}
			[UsedImplicitly]
			set
			{
				base.SetProperty2<int>(ref this._aggregationTime, value, "AggregationTime");
			}
		}

		public string Host
		{
			get
			{
				return this._host;
			}
			[UsedImplicitly]
			set
			{
				base.SetProperty2<string>(ref this._host, value, "Host");
			}
		}

		public bool IsSetPassword
		{
			get
			{
				return this._isSetPassword;
			}
			[UsedImplicitly]
			set
			{
				base.SetProperty2<bool>(ref this._isSetPassword, value, "IsSetPassword");
			}
		}

		public string Password
		{
			get
			{
				return this._password;
			}
			[UsedImplicitly]
			set
			{
				base.SetProperty2<string>(ref this._password, value, "Password");
			}
		}

		public string Password2
		{
			get
			{
				return this._password2;
			}
			[UsedImplicitly]
			set
			{
				base.SetProperty2<string>(ref this._password2, value, "Password2");
			}
		}

		public int Port
		{
			get
			{
				return this._port;
			}
			[UsedImplicitly]
			set
			{
				base.SetProperty2<int>(ref this._port, value, "Port");
			}
		}

		public MailServerSecurityMode SecurityMode
		{
			get
			{
				return this._securityMode;
			}
			[UsedImplicitly]
			set
			{
				base.SetProperty2<MailServerSecurityMode>(ref this._securityMode, value, "SecurityMode");
			}
		}

		public string Sender
		{
			get
			{
				return this._sender;
			}
			[UsedImplicitly]
			set
			{
				base.SetProperty2<string>(ref this._sender, value, "Sender");
			}
		}

		public string Username
		{
			get
			{
				return this._username;
			}
			[UsedImplicitly]
			set
			{
				base.SetProperty2<string>(ref this._username, value, "Username");
			}
		}

		public MailServerDetailViewModel()
		{
			// Each rule pairs a property with a predicate and a resource message. This one rejects
			// a null, empty or whitespace-only title.
			base.AddValidationRule<MailServerDetailViewModel, string>(() => this.Title, () => this, (MailServerDetailViewModel x) => !string.IsNullOrWhiteSpace(x.Title), (MailServerDetailViewModel x) => Resources.MailServerDetailViewModel_TitleField_Error);
			base.AddValidationRule<MailServerDetailViewModel, string>(() => this.Host, () => this, (MailServerDetailViewModel x) => !string.IsNullOrWhiteSpace(x.Host), (MailServerDetailViewModel x) => Resources.MailServerDetailViewModel_HostField_Error);
			base.AddValidationRule<MailServerDetailViewModel, int>(() => this.Port, () => this, (MailServerDetailViewModel x) => ValidationHelpers.IsValidPort(x.Port), (MailServerDetailViewModel x) => Resources.MailServerDetailViewModel_PortField_Error);
			base.AddValidationRule<MailServerDetailViewModel, string>(() => this.Sender, () => this, (MailServerDetailViewModel x) => !string.IsNullOrWhiteSpace(x.Sender), (MailServerDetailViewModel x) => Resources.MailServerDetailViewModel_SenderField_Error);
			// Sender has two rules: the one above requires it to be non-blank, and this one also
			// requires ValidationHelpers to accept it as an email address with a domain.
			base.AddValidationRule<MailServerDetailViewModel, string>(() => this.Sender, () => this, (MailServerDetailViewModel x) => ValidationHelpers.IsValidEmailRequireDomain(x.Sender), (MailServerDetailViewModel x) => Resources.MailServerDetailViewModel_SenderField_Invalid_Error);
			// Zero is allowed for both aggregation values; only negative numbers fail.
			base.AddValidationRule<MailServerDetailViewModel, int>(() => this.AggregationCount, () => this, (MailServerDetailViewModel x) => x.AggregationCount >= 0, (MailServerDetailViewModel x) => Resources.MailServerDetailViewModel_AggregationCountField_Error);
			base.AddValidationRule<MailServerDetailViewModel, int>(() => this.AggregationTime, () => this, (MailServerDetailViewModel x) => x.AggregationTime >= 0, (MailServerDetailViewModel x) => Resources.MailServerDetailViewModel_AggregationTimeField_Error);
			// The rule is attached to Password2. When no password is being set it always passes;
			// otherwise both entries must match, so Password "a" with Password2 "" fails.
			base.AddValidationRule<MailServerDetailViewModel, string>(() => this.Password2, () => this, (MailServerDetailViewModel x) => !x.IsSetPassword || x.Password == x.Password2, (MailServerDetailViewModel x) => Resources.MailServerDetailViewModel_Password2Field_Error);
		}

		/// <summary>
		/// Load sets this from a negative server Id.
		/// </summary>
		public bool IsNew { get; private set; }

		protected override string GenerateTitle()
		{
			// Port 0 gives just the host. Any other port passes both host and port through the
			// format resource, e.g. host mailhost with port 25.
			if (this._port == 0)
			{
				return this._host;
			}
			return string.Format(Resources.MailServerDetailViewModel_GenerateTitle_Format, this._host, this._port);
		}

		public void Load(ICSObject resource, ObjectResult response)
		{
			// The resource must be a CentralServer.MailServer, or the cast below throws
			// InvalidCastException.
			this._resource = resource;
			CentralServer.MailServer mailServer = (CentralServer.MailServer)this._resource;
			// A negative Id marks a server that has not been stored yet.
			this.IsNew = mailServer.Id < 0;
			this._host = mailServer.Host;
			this._port = mailServer.Port;
			this._securityMode = mailServer.SecurityMode;
			this._username = mailServer.Username;
			// The stored password is never loaded. Both entries start empty and are written back
			// only when IsSetPassword is true.
			this._password = string.Empty;
			this._password2 = string.Empty;
			this._sender = mailServer.Sender;
			this._aggregationCount = mailServer.AgregationCount;
			// This is integer division: a stored 2500 shows as 2, and Save then writes back 2000.
			this._aggregationTime = mailServer.AgregationTime / 1000;
			base.ViewTitle = mailServer.Title;
			// The field and the property both take the new-server flag, so a new server always
			// asks for a password and starts with an auto title.
			this._isSetPassword = this.IsNew;
			this.IsSetPassword = this.IsNew;
			this.IsAutoTitle = this.IsNew;
			// Tracking is registered only after every field holds its loaded value; _password2 is
			// not among the tracked values.
			base.TrackChanges<string>(() => base.ViewTitle);
			base.TrackChanges<string>(() => this._host);
			base.TrackChanges<int>(() => this._port);
			base.TrackChanges<MailServerSecurityMode>(() => this._securityMode);
			base.TrackChanges<string>(() => this._username);
			base.TrackChanges<string>(() => this._password);
			base.TrackChanges<bool>(() => this._isSetPassword);
			base.TrackChanges<string>(() => this._sender);
			base.TrackChanges<int>(() => this._aggregationCount);
			base.TrackChanges<int>(() => this._aggregationTime);
			base.UpdateState();
		}

		public void Save(ICSObject resource, UpdateRequest request)
		{
			// Writes onto the resource passed in here, not the one Load kept, and leaves its Id
			// untouched.
			CentralServer.MailServer mailServer = (CentralServer.MailServer)resource;
			mailServer.Title = base.ViewTitle;
			mailServer.Host = this._host;
			mailServer.Port = this._port;
			mailServer.SecurityMode = this._securityMode;
			mailServer.Username = this._username;
			// Reverses the division in Load, so 3 becomes 3000.
			mailServer.AgregationTime = this._aggregationTime * 1000;
			mailServer.AgregationCount = this._aggregationCount;
			// Without the flag the object's Password is left unchanged, so an existing password
			// survives a save.
			if (this._isSetPassword)
			{
				mailServer.Password = this._password;
			}
			mailServer.Sender = this._sender;
		}

		/// <summary>
		/// An explicit interface member that forwards to the base validity.
		/// </summary>
		bool IGarvanexPageViewModel.IsValid
		{
			get
			{
				return base.IsValid;
			}
		}
	}
}
