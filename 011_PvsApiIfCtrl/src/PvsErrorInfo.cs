namespace PvsApiIfCtrl
{
	using System;

	/// <summary>
	/// PvsErrorInfoクラス
	/// エラー情報格納クラス（BioAPIError準拠）
	/// </summary>
	public class PvsErrorInfo : ICloneable
	{
		/// <summary>
		/// The fields mirror the framework error record that GetErrorInfo fills; every value is
		/// plain and unchecked, and zero until it is set.
		/// </summary>
		private PvsApiIfBioAPICode bioApiCode;
		private uint errorLevel;
		private uint errorCode;
		private uint errorDetail;
		private uint errorModule;
		private uint errorOptional1;
		private uint errorOptional2;
		private uint[] apiInfo;
		private uint errorInfo1;
		private uint errorInfo2;
		private uint[] errorInfo3;

		/// <summary>
		/// BioAPICode
		/// function name
		/// </summary>
		public PvsApiIfBioAPICode BioApiCode 
		{
			get
			{
				return bioApiCode;
			}
			set
			{
				bioApiCode = value;
			}
		}

		/// <summary>
		/// エラーレベル
		/// </summary>
		public uint ErrorLevel 
		{
			// Callers branch on this value, where 1 marks the error class returned to them as
			// result 1 rather than -3.
			get
			{
				return errorLevel;
			}
			set
			{
				errorLevel = value;
			}
		}
		
		/// <summary>
		/// ErrorCodeの中味
		/// </summary>
		public uint ErrorCode 
		{
			get
			{
				return errorCode;
			}
			set
			{
				errorCode = value;
			}
		}
		
		/// <summary>
		/// エラー詳細
		/// </summary>
		public uint ErrorDetail 
		{
			// PvsSenseProc compares this value against 33816577 to detect an aborted session.
			get
			{
				return errorDetail;
			}
			set
			{
				errorDetail = value;
			}
		}
		
		/// <summary>
		/// ErrorModule
		/// </summary>
		public uint ErrorModule 
		{
			get
			{
				return errorModule;
			}
			set
			{
				errorModule = value;
			}
		}
		//optional Information: Variable used with supplier defined modules
		/// <summary>
		/// ベンダー定義１
		/// </summary>
		public uint ErrorOptional1 
		{
			get
			{
				return errorOptional1;
			}
			set
			{
				errorOptional1 = value;
			}
		}
		
		/// <summary>
		/// ベンダー定義２
		/// </summary>
		public uint ErrorOptional2 
		{
			get
			{
				return errorOptional2;
			}
			set
			{
				errorOptional2 = value;
			}
		}
		
		/// <summary>
		/// APIInfo
		/// </summary>
		public uint[] ApiInfo 
		{
			get
			{
				return apiInfo;
			}
			// Only a non-null value replaces the array; it is copied so the caller's array can
			// change afterwards without affecting this object, and assigning null keeps the
			// previous array.
			set{
				if (value != null) {
					this.apiInfo = new uint[value.Length];
					value.CopyTo(this.apiInfo, 0);
				}
			}
		}

		/// <summary>
		/// ErrorInfo1
		/// Number of the entries that exist in the ErrorInfo log
		/// </summary>
		public uint ErrorInfo1 
		{
			get
			{
				return errorInfo1;
			}
			set
			{
				errorInfo1 = value;
			}
		}
		
		/// <summary>
		/// ErrorInfo2
		/// Number of the expression in the array ErrorInfo3
		/// </summary>
		public uint ErrorInfo2 
		{
			get
			{
				return errorInfo2;
			}
			set
			{
				errorInfo2 = value;
			}
		}
		//The information which supplies detailed reason when error completion(message) is returned to the application
		public uint[] ErrorInfo3 
		{
			
			get
			{
				return errorInfo3;
			}
			// This uses the same copy-on-set rule as ApiInfo, and a null value is ignored instead
			// of clearing the array.
			set{
				if (value != null) {
					this.errorInfo3 = new uint[value.Length];
					value.CopyTo(this.errorInfo3, 0);
				}
			}
		}

		/// <summary>
		/// PvsApiIfのCloneメソッド
		/// </summary>
		/// <returns>コピー</returns>
		public object Clone()
		{
			// MemberwiseClone is a shallow copy, so the clone shares the apiInfo and errorInfo3
			// arrays with the original.
			return this.MemberwiseClone();
		}
	}
}
