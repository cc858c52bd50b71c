/*
 * Base class shared by the process classes: it holds the module GUID, the vein-data header size
 * and the static load and attach flags, and supplies the conversions between a flat vein-data
 * stream and native BIR structures, population building and freeing, candidate mapping and error
 * retrieval. A vein-data stream is the BIR header fields and a uint signature written
 * little-endian, followed by the biometric bytes; VeinData2BIR and BIR2VeinData read and write
 * that layout. Native memory comes from CoTaskMem: VeinDataList2Population builds a table of BIR
 * pointers that FreePopulation tears down and SetCandidateList uses to turn candidate pointers
 * into list indices.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;

namespace PvsApiIfCtrl.Process
{
	//====================================================
	//Process Parent
	//====================================================
/// <summary>
/// The pvs process.
/// </summary>
	internal class PvsProcess
	{
		#region Member Value
		
		//Module GUID
		protected readonly byte[] PVS_APIIF_BIOAPI_MODULE_GUID = 
			{
				0xE1, 0x9A, 0x69, 0x01, 0xB8, 0xC2, 0x49, 0x80,
				0x87, 0x7E, 0x11, 0xD4, 0xD8, 0xF1, 0xBE, 0x79
			};

		//VeinData Head Size
		protected readonly int PVS_VEINDATA_HEADER_LENGTH = 
			Marshal.SizeOf( typeof(PvsApiIfBioAPIBirHeader) )+Marshal.SizeOf( typeof(uint) );
		
		//Load Status
		protected static bool isModuleLoad = false;
		
		//Attach Status
		protected static bool isModuleAttach = false;
		#endregion
		
		#region PvAPI
		//PvAPI_GetErrorInfo
		[DllImport("PvFw.dll", EntryPoint="PvAPI_GetErrorInfo")]
		private static extern void PvAPI_GetErrorInfo(
		ref PvsApiIfPvApiErrorInfo pErrorInfo // [out] Ptr to an error info struct
		);

		#endregion

		#region Error Information
			//Get Error Information
		protected PvsErrorInfo GetErrorInfo( PvsApiIfBioAPICode code )
		{
			// Each caller invokes this directly after a nonzero native return, before any other
			// native call, so the struct read here belongs to that failing call; code only labels
			// which call it was and is never sent to native code.
			PvsApiIfPvApiErrorInfo errorInfo = new PvsApiIfPvApiErrorInfo();

			PvAPI_GetErrorInfo( ref errorInfo );
			
			PvsErrorInfo ret = new PvsErrorInfo();
			ret.BioApiCode = code;
			ret.ErrorLevel = errorInfo.ErrorLevel;
			ret.ErrorCode = errorInfo.ErrorCode;
			ret.ErrorDetail = errorInfo.ErrorDetail;
			ret.ErrorModule = errorInfo.ErrorModule;
			ret.ErrorOptional1 = errorInfo.ErrorOptional1;
			ret.ErrorOptional2 = errorInfo.ErrorOptional2;
			ret.ApiInfo = errorInfo.APIInfo;
			ret.ErrorInfo1 = errorInfo.ErrorInfo1;
			ret.ErrorInfo2 = errorInfo.ErrorInfo2;
			ret.ErrorInfo3 = errorInfo.ErrorInfo3;

			return ret;
		}
		#endregion

		#region Convert
		//BIR2VeinData
		protected int BIR2VeinData( PvsApiIfBioAPIBirPtr pBir,ref MemoryStream data)
		{
			// Writes the fields in the order VeinData2BIR reads them back, each at its own width
			// and little-endian, so the two methods must change together.
			if ( null == data ||false == data.CanWrite )
			{
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;//BIR2VeinData Set Stream Error
			}
			BinaryWriter dataW = new BinaryWriter( data );

			dataW.Write( pBir.Header.Length );//Header Length Data Write
			dataW.Write( pBir.Header.HeaderVersion );//BIR Header Version Data Write
			dataW.Write( pBir.Header.Type );//BIR Header Type Data Write
			dataW.Write( pBir.Header.Format.FormatOwner );//BIR Information Format Owner Data Write
			dataW.Write( pBir.Header.Format.FormatID );//BIR Information Format ID Data Write
			dataW.Write( pBir.Header.Quality );//BIR Header Quality Data Write
			dataW.Write( pBir.Header.PurposeMask );//BIR Header Purpose Mask Data Write
			dataW.Write( pBir.Header.FactorsMask );//BIR Header Factor Mask Data Write
			dataW.Write( pBir.Signature );//BIR Data Signature Data Write
			//BioMetrics Data
			int size = (int)pBir.Header.Length-Marshal.SizeOf( typeof(PvsApiIfBioAPIBirHeader) );
			// The biometric byte count is Header.Length minus the marshalled header size; with a
			// 16-byte header struct and Header.Length 116, 100 bytes are copied from
			// BiometricData. The writer is not disposed, so data stays open and positioned after
			// the written bytes.
			byte[] pdata = new byte[size];
			Marshal.Copy( pBir.BiometricData, pdata, 0, size );
			dataW.Write( pdata, 0, size );
			return 0;//Normal Process
		}
		//VeinData2BIR
		protected int VeinData2BIR( MemoryStream data,ref PvsApiIfBioAPIBir bir)
		{
			// Rejects a stream shorter than header plus signature; a stream of exactly that length
			// yields a zero-byte biometric block.
			if ( null == data ||false == data.CanRead || PVS_VEINDATA_HEADER_LENGTH > data.Length)
			{
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;//VeinData2BIR Set Stream Error
			}
            
			//Biometrics Data Create
			IntPtr pData = new IntPtr();
			// The biometric part is everything after the first PVS_VEINDATA_HEADER_LENGTH bytes,
			// whatever Header.Length says; with a 20-byte header length and a 120-byte stream, 100
			// bytes go to pData, which the BIR then owns and FreeBir releases.
			pData = Marshal.AllocCoTaskMem( (int)data.Length-PVS_VEINDATA_HEADER_LENGTH );
            
			//MemoryStream Create
			byte[] pdata = data.ToArray();
			// ToArray returns the whole buffer whatever the current position, so the copy always
			// starts at byte PVS_VEINDATA_HEADER_LENGTH.
			Marshal.Copy( pdata, PVS_VEINDATA_HEADER_LENGTH, pData, (int)data.Length-PVS_VEINDATA_HEADER_LENGTH);

			//Header Information Get
			data.Position = 0;
			// The header is read after the position is reset to 0; the reader is not disposed, so
			// data stays open and ends up positioned just after the signature.
			BinaryReader dataR = new BinaryReader( data );
			bir.Header.Length = dataR.ReadUInt32();
			bir.Header.HeaderVersion = dataR.ReadByte();
			bir.Header.Type = dataR.ReadByte();
			bir.Header.Format.FormatOwner = dataR.ReadUInt16();
			bir.Header.Format.FormatID = dataR.ReadUInt16();
			bir.Header.Quality = dataR.ReadSByte();
			bir.Header.PurposeMask = dataR.ReadByte();
			bir.Header.FactorsMask = dataR.ReadUInt32();
			bir.Signature = dataR.ReadUInt32();
			//BioAPI_BIR Set
			bir.BiometricData = pData;
			return 0;
		}
		//VeinDataList2Population
		protected int VeinDataList2Population(ref ArrayList dataList,ref PvsApiIfBioAPIIdentifyPopulation population)
		{
			//Data Check
			if ( null == dataList || 0 == dataList.Count )
			{
				// A null or empty list is rejected before any allocation.
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}
			for ( int i=0 ; i<dataList.Count ; i++ )
			{
				// Every element is type-checked before anything is allocated, so a bad entry
				// leaves nothing to free.
				if ( false == (dataList[i] is MemoryStream) )
				{
					return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
				}
			}
			//BioAPI_Population Create
			population.Type = PvsBioAPITypes.PVS_APIIF_ARRAY_TYPE;
			population.BIRArray = IntPtr.Zero;
            
			//BioAPI_BIR_ARRAY_POPULATION Create
			PvsApiIfBioAPIBirArrayPopulation ret = new PvsApiIfBioAPIBirArrayPopulation();
			ret.NumberOfMembers = (uint)dataList.Count;
			ret.Members = IntPtr.Zero;
			try
			{
				population.BIRArray = Marshal.AllocCoTaskMem( Marshal.SizeOf( typeof(PvsApiIfBioAPIBirArrayPopulation) ) );
				// Both blocks are zeroed so FreePopulation can run on a half-built population,
				// skipping any zero member slot.
				ZeroMemory(population.BIRArray , Marshal.SizeOf( typeof(PvsApiIfBioAPIBirArrayPopulation) ));
				IntPtr members = Marshal.AllocCoTaskMem( Marshal.SizeOf( typeof(IntPtr) ) * dataList.Count );
				ZeroMemory(members ,Marshal.SizeOf( typeof(IntPtr) ) * dataList.Count);
				ret.Members = members;
                
                
				// The array header is written into BIRArray before any member is built, so
				// FreePopulation can find Members and NumberOfMembers if a later step fails;
				// NumberOfMembers already holds the full count, which is why the zeroed slots
				// matter.
				Marshal.StructureToPtr( ret, population.BIRArray, false );
				//Create Biometrics Data
				for ( int i=0 ; i<dataList.Count ; i++ )
				{
					//One BIR Create
					PvsApiIfBioAPIBir bir = new PvsApiIfBioAPIBir();
					// Each stream's header is parsed and its biometric bytes copied into a
					// CoTaskMem block of their own.
					int flg = VeinData2BIR( (MemoryStream)dataList[i], ref bir );
					if ( 0 != flg )
					{
						FreePopulation( ref population );
						return flg;
					}
                    
					try
					{
						//Biometrics Data
						IntPtr birArray = new IntPtr(members.ToInt64() + Marshal.SizeOf( typeof(IntPtr) ) * i);
                        						
						IntPtr mbBir = Marshal.AllocCoTaskMem( Marshal.SizeOf( typeof(PvsApiIfBioAPIBir) ) );
						Marshal.StructureToPtr( bir, mbBir, false );
						// Slot i of the pointer table gets the address of a CoTaskMem copy of the
						// BIR; in a 64-bit process slot 2 sits 16 bytes into members.
						Marshal.WriteIntPtr( birArray, mbBir );
					}
					catch ( OutOfMemoryException e )
					{
						// The current BIR is not yet linked into the table, so its biometric block
						// is freed here before the exception reaches the outer handler, which
						// frees everything already linked.
						FreeBir( bir );
						throw e;
					}
				}
			}
			catch ( OutOfMemoryException )
			{
				FreePopulation( ref population );
				return PvsApiIfTypes.PVS_APIIF_ALLOC_ERR;
			}
			
			return 0;
		}
		#endregion
		#region Destroy
		//BIR Group Destroy
		protected void FreeBir( PvsApiIfBioAPIBir bir)
		{
			// Frees only the biometric block; within a population the BIR's own block is freed
			// separately by FreePopulation.
			Marshal.FreeCoTaskMem( bir.BiometricData );
		}
		//Population Group Destroy
		public void FreePopulation(ref PvsApiIfBioAPIIdentifyPopulation population )
		{
			// Non-array populations such as the preset type own no native memory here, and a zero
			// BIRArray marks one already freed, so both return without touching anything.
			if(PvsBioAPITypes.PVS_APIIF_ARRAY_TYPE != population.Type
				|| IntPtr.Zero == population.BIRArray)
			{
				return;
			}

			//BIR Array Get
			PvsApiIfBioAPIBirArrayPopulation birArray = new PvsApiIfBioAPIBirArrayPopulation();
			birArray = (PvsApiIfBioAPIBirArrayPopulation)Marshal.PtrToStructure(
				population.BIRArray 
			,typeof( PvsApiIfBioAPIBirArrayPopulation ));
			//BIR Member
			if(IntPtr.Zero != birArray.Members)
			{
				for ( int i =0 ; i < birArray.NumberOfMembers ; i++ )
				{
					IntPtr birPtr = new IntPtr(birArray.Members.ToInt64() + Marshal.SizeOf( typeof(IntPtr) ) * i);
					// Each slot holds a pointer to a marshalled BIR; zero slots left by a partial
					// build are skipped.
					IntPtr members = Marshal.ReadIntPtr( birPtr );
					if(IntPtr.Zero != members)
					{
						//Destroy
						PvsApiIfBioAPIBir  bir = new PvsApiIfBioAPIBir();
						bir = (PvsApiIfBioAPIBir)Marshal.PtrToStructure( members
							,typeof( PvsApiIfBioAPIBir ));
						FreeBir(bir);
						Marshal.FreeCoTaskMem(members);
					}
				}
				Marshal.FreeCoTaskMem( birArray.Members );
			}
			//BIR Destroy
			Marshal.FreeCoTaskMem( population.BIRArray );
			// Zeroing BIRArray through the ref parameter makes a second call on the same
			// population return early.
			population.BIRArray = IntPtr.Zero;
		}
		#endregion
		#region Set Candidate
		//Set Candidate List
		protected void SetCandidateList( uint numberOfResults,
			PvsApiIfBioAPIIdentifyPopulation population,
			IntPtr pCandidateList,
			ref ArrayList candidateIndex,
			ref ArrayList candidateScore )
		{

			//BIR Array Get
			PvsApiIfBioAPIBirArrayPopulation birArray = new PvsApiIfBioAPIBirArrayPopulation();
			birArray = (PvsApiIfBioAPIBirArrayPopulation)Marshal.PtrToStructure(
				population.BIRArray 
				,typeof( PvsApiIfBioAPIBirArrayPopulation ) );

			// For each of the numberOfResults candidates, its BIRInArray pointer is compared with
			// every member pointer and the first matching slot j is appended with FARAchieved as
			// score. A candidate that matches no slot adds nothing, and existing list entries are
			// kept; with members in slots 0 to 2 and one candidate pointing at slot 2's BIR, index
			// 2 is appended.
			for ( int i =0 ; i < numberOfResults ; i++ )
			{
				IntPtr candidatePtr = new IntPtr(pCandidateList.ToInt64() + 
					Marshal.SizeOf( typeof(PvsApiIfBioAPICandidate) ) * i);
				PvsApiIfBioAPICandidate candidate = (PvsApiIfBioAPICandidate)Marshal.PtrToStructure( 
					candidatePtr
					,typeof( PvsApiIfBioAPICandidate ) );

				for ( int j =0 ; j < birArray.NumberOfMembers ; j++ )
				{
					IntPtr birPtr = new IntPtr(birArray.Members.ToInt64() + Marshal.SizeOf( typeof(IntPtr) ) * j);
					IntPtr members = Marshal.ReadIntPtr( birPtr );
					if(candidate.BIRInArray == members)
					{
						candidateIndex.Add( j );
						candidateScore.Add( candidate.FARAchieved );
						break;
					}
				}
			}
		}
		#endregion
		#region ZeroMemory
		/// <summary>
		/// Writes zeros one byte at a time through Marshal.WriteByte; a size of 0 writes nothing.
		/// </summary>
		protected void ZeroMemory(IntPtr ptr , int size)
		{
			for ( int i = 0 ; i < size ; i++ )
			{
				Marshal.WriteByte( ptr , i , 0x00 );
			}
		}
		#endregion
	}
}
