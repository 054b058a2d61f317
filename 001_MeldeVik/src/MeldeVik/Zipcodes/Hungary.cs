#pragma warning disable 1591

namespace MeldeVik.Zipcodes
{
	using System.Data;
	using System.Data.Common;
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[Table(Name="\"main\".Hungary")]
	public partial class Hungary : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is reused for every changing
		/// notification, so no arguments object is allocated per set.
		/// </summary>
		private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);
		private int _ZipId;
		
		private string _ZipCode;
		
		private string _City;
				
		public Hungary()
		{
			OnCreated();
		}
		
		/// <summary>
		/// Has only a getter: the provider writes _ZipId through Storage and refreshes it after
		/// insert via AutoSync.OnInsert.
		/// </summary>
		[Column(Name="zip_id", Storage="_ZipId", AutoSync=AutoSync.OnInsert, DbType="INTEGER NOT NULL", CanBeNull=false, IsDbGenerated=true, IsPrimaryKey=true)]
		public int ZipId
		{
			get
			{
				return this._ZipId;
			}
		}
		
		[Column(Name="zip_code", Storage="_ZipCode", DbType="VARCHAR NOT NULL", CanBeNull=false)]
		public string ZipCode
		{
			get
			{
				return this._ZipCode;
			}
			set
			{
				// Assigning an equal string raises no events, so setting "1011" twice notifies
				// only once.
				if ((this._ZipCode != value))
				{
					this.SendPropertyChanging();
					this._ZipCode = value;
					this.SendPropertyChanged("ZipCode");
				}
			}
		}
		
		[Column(Name="city", Storage="_City", DbType="VARCHAR NOT NULL", CanBeNull=false)]
		public string City
		{
			get
			{
				return this._City;
			}
			set
			{
				if ((this._City != value))
				{
					this.SendPropertyChanging();
					this._City = value;
					this.SendPropertyChanged("City");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
				
		public event PropertyChangedEventHandler PropertyChanged;
				
		protected virtual void SendPropertyChanging()
		{
			if (PropertyChanging != null)
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(String propertyName)
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Partial method: if no other part of the class implements it, the constructor's call is
		/// removed at compile time.
		/// </summary>
		partial void OnCreated();
	}
}
#pragma warning restore 1591
