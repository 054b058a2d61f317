/*
 * Maps one row of the asadmin.user_tokens table for the Devart LINQ mapper, pairing a user id with
 * a binary token key and an enabled flag. Each setter acts only when the value differs: it raises
 * PropertyChanging before storing the value and PropertyChanged after, so change tracking sees the
 * old value first.
 */
using System;
using Devart.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;

namespace MeldeVik.Users
{
	[Table(Name="asadmin.user_tokens")]
	public class UserToken : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged {

		/// <summary>
		/// One shared instance with an empty property name, reused by the parameterless
		/// SendPropertyChanging so no allocation happens per change.
		/// </summary>
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(string.Empty);
		
		/// <summary>
		/// New tokens start enabled; the column is nullable, so null is also a valid state.
		/// </summary>
		private System.Nullable<bool> _Enabled = true;
		
		private decimal _TokenId;
		
		private int _UserId;

        private byte[] _TokenKey;

		public UserToken() {
		}
		
		/// <summary>
		/// There is no setter: AutoSync.OnInsert makes the mapper write the generated id into
		/// _TokenId after an insert. Decimal holds the whole unsigned 64-bit range, which can
		/// overflow long.
		/// </summary>
		[Column(Storage="_TokenId", AutoSync=AutoSync.OnInsert, DbType="BIGINT(20) UNSIGNED NOT NULL AUTO_INCREMENT", IsPrimaryKey=true, IsDbGenerated=true, CanBeNull=false, Name="token_id")]
		public decimal TokenId {
			get {
				return this._TokenId;
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column out of optimistic-concurrency checks on update.
		/// </summary>
		[ColumnAttribute(Storage="_UserId", DbType="INT(10) NOT NULL", CanBeNull=false, Name="user_id", UpdateCheck=UpdateCheck.Never)]
		public int UserId {
			get {
				return this._UserId;
			}
			set {
				if ((this._UserId != value)) {
					this.SendPropertyChanging();
					this._UserId = value;
					this.SendPropertyChanged("UserId");
				}
			}
		}

        [ColumnAttribute(Storage = "_TokenKey", CanBeNull = false, DbType = "BLOB NOT NULL", Name = "token_key", UpdateCheck = UpdateCheck.Never)]
        public byte[] TokenKey
        {
            get
            {
                return this._TokenKey;
            }
            set
            {
                // Arrays are compared by reference, so a new array with identical bytes still
                // counts as a change and raises both events.
                if ((this._TokenKey != value))
                {
                    this.SendPropertyChanging();
                    this._TokenKey = value;
                    this.SendPropertyChanged("TokenKey");
                }
            }
        }

		[ColumnAttribute(Storage="_Enabled", DbType="TINYINT(1)", Name="enabled", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<bool> Enabled {
			get {
				return this._Enabled;
			}
			set {
				if ((this._Enabled != value)) {
					this.SendPropertyChanging();
					this._Enabled = value;
					this.SendPropertyChanged("Enabled");
				}
			}
		}
		
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging() {
			// The handler is copied to a local so an unsubscribe after the null check cannot cause
			// a null invocation.
			global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null)) {
				handler(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(string propertyName) {
			global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null)) {
				handler(this, new global::System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(string propertyName) {
			global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null)) {
				handler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
