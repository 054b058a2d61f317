namespace MeldeVik.Users
{
	using Devart.Data.Linq.Mapping;
	using System.Data;
	using System;
	using System.Linq.Expressions;

	[global::Devart.Data.Linq.Mapping.DatabaseAttribute(Name="asadmin")]
	[global::Devart.Data.Linq.Mapping.ProviderAttribute(typeof(global::Devart.Data.MySql.Linq.Provider.MySqlDataProvider))]
	internal partial class LoginDataContext : Devart.Data.Linq.DataContext
	{
		private static Devart.Data.Linq.Mapping.MappingSource mappingSource = new Devart.Data.Linq.Mapping.AttributeMappingSource();
		
		public static Devart.Data.Linq.CompiledQueryCache compiledQueryCache = Devart.Data.Linq.CompiledQueryCache.RegisterDataContext(typeof(LoginDataContext));

		#region Extensibility Method Definitions

		partial void OnCreated();

		#endregion
		
    public LoginDataContext() : 
				base(GetConnectionString("LoginDataContextConnectionString"), mappingSource)
		{
			OnCreated();
		}

    public LoginDataContext(Devart.Data.Linq.Mapping.MappingSource mappingSource) : 
		    base(GetConnectionString("LoginDataContextConnectionString"), mappingSource)
    {
      OnCreated();    
    }

		private static string GetConnectionString(string connectionStringName)
		{
			global::System.Configuration.ConnectionStringSettings settings = global::System.Configuration.ConfigurationManager.ConnectionStrings[connectionStringName];
			if (settings == null)
			{
				throw new InvalidOperationException("Connection string \"" + connectionStringName + "\" could not be found in the configuration file.");
			}
			return settings.ConnectionString;
		}
		
		public LoginDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public LoginDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}    
		
    public LoginDataContext(string connection, Devart.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
      OnCreated();
		}	
		
		public LoginDataContext(System.Data.IDbConnection connection, Devart.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

		internal Devart.Data.Linq.Table<UsersWebLogin> UsersWebLogins
		{
			get
			{
				return this.GetTable<UsersWebLogin>();
			}
		}
		
		public Devart.Data.Linq.Table<UserToken> UserTokens
		{
			get
			{
				return this.GetTable<UserToken>();
			}
		}
	}
}

namespace MeldeVik.Users
{
	using Devart.Data.Linq.Mapping;
	using System.Data;
	using System;
	using System.Linq.Expressions;

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="asadmin.users_web_login")]
	internal partial class UsersWebLogin
	{
		private int _UserId;
		private string _EmailAddress;
		private string _FirstName;
		private string _LastName;
		private string _Password;

		#region Extensibility Method Definitions

		partial void OnCreated();
		partial void OnUserIdChanging(int value);
		partial void OnUserIdChanged();
		partial void OnEmailAddressChanging(string value);
		partial void OnEmailAddressChanged();
		partial void OnFirstNameChanging(string value);
		partial void OnFirstNameChanged();
		partial void OnLastNameChanging(string value);
		partial void OnLastNameChanged();
		partial void OnPasswordChanging(string value);
		partial void OnPasswordChanged();

		#endregion
		
		public UsersWebLogin()
		{
			OnCreated();
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="user_id", Storage="_UserId", CanBeNull=false, DbType="INT(10) NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int UserId
		{
			get
			{
				return this._UserId;
			}
			set
			{
				if ((this._UserId != value))
				{
					this.OnUserIdChanging(value);
					this._UserId = value;
					this.OnUserIdChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="email_address", Storage="_EmailAddress", DbType="VARCHAR(50)", UpdateCheck=UpdateCheck.Never)]
		public string EmailAddress
		{
			get
			{
				return this._EmailAddress;
			}
			set
			{
				if ((this._EmailAddress != value))
				{
					this.OnEmailAddressChanging(value);
					this._EmailAddress = value;
					this.OnEmailAddressChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="first_name", Storage="_FirstName", DbType="VARCHAR(20)", UpdateCheck=UpdateCheck.Never)]
		public string FirstName
		{
			get
			{
				return this._FirstName;
			}
			set
			{
				if ((this._FirstName != value))
				{
					this.OnFirstNameChanging(value);
					this._FirstName = value;
					this.OnFirstNameChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="last_name", Storage="_LastName", DbType="VARCHAR(20)", UpdateCheck=UpdateCheck.Never)]
		public string LastName
		{
			get
			{
				return this._LastName;
			}
			set
			{
				if ((this._LastName != value))
				{
					this.OnLastNameChanging(value);
					this._LastName = value;
					this.OnLastNameChanged();
				}
			}
		}
		
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Name="`password`", Storage="_Password", DbType="VARCHAR(128)", UpdateCheck=UpdateCheck.Never)]
		public string Password
		{
			get
			{
				return this._Password;
			}
			set
			{
				if ((this._Password != value))
				{
					this.OnPasswordChanging(value);
					this._Password = value;
					this.OnPasswordChanged();
				}
			}
		}
	}
}
