/*
 * Holds a width, a height and a private copy of a data stream; assigning Data copies the given
 * stream's bytes into a new MemoryStream after closing any previous copy, so later changes to the
 * caller's stream are not seen, and Dispose closes and drops the copy.
 */
#region Using

using System;
using System.IO;

#endregion

namespace PvsApiIfCtrl
{
	/// <summary>
	/// The pvs silhouette info.
	/// </summary>
	public class PvsSilhouetteInfo: IDisposable
	{
		//Width
		private uint width;
		//Height
		private uint height;
		//Data
		private MemoryStream data;

				public uint Width
					{
						get
							{
								return this.width;
						}
						set
						{
							this.width = value;
						}
					}
					public uint Height
						{
						get
						{
								return this.height;
					}
					set
					{
						this.height = value;
					}
				}
				public MemoryStream Data
					{
					get
					{
							return this.data;
					}
					// Assigning null is ignored and leaves the current copy in place.
					set
					{
							//MemoryStream Create
							if ( null != value )
							{
							//Memory Destroy
							if ( null != this.data )
							{
							//MemoryDestroy
							this.data.Close();
							this.data=null;
					}
					byte[] data = value.ToArray();
					this.data = new MemoryStream(data);
			}
		}
	}

	public void Dispose()
		{
			if ( null != this.data )
			{
				//MemoryDestroy
				this.data.Close();
				this.data=null;
		}
	}
	}
}
