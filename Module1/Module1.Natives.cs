using System;
using System.Runtime.InteropServices;

// The native functions Module1 calls and does not define, over the same 32-bit layout its callers
// use: arrays hold a data pointer at +4, the count at +8, the capacity at +12 and the grow-by at
// +16; a string is one slot pointing at its characters, with their length in the int before them.
// The Oracle client library (cgy, cgz, cha, aqt, aqw) and the archive's file are not here.
internal partial class Module1
{
	internal unsafe static void* @new(uint size)
	{
		return (void*)Marshal.AllocHGlobal((IntPtr)size);
	}

	internal unsafe static void delete(void* p)
	{
		Marshal.FreeHGlobal((IntPtr)p);
	}

	internal unsafe static void* civ(uint size)
	{
		return @new(size);
	}

	internal unsafe static void chd(void* p)
	{
		delete(p);
	}

	/// <summary>
	/// Returns 0 on success, 22 (EINVAL) for a null buffer and 34 (ERANGE) when the destination is
	/// too small; on the last two a non-null destination is cleared.
	/// </summary>
	internal unsafe static int memcpy_s(void* dest, uint destSize, void* src, uint count)
	{
		if(count==0)
		{
			return 0;
		}
		if(dest==null)
		{
			return 22;
		}
		if(src==null || destSize<count)
		{
			Zero(dest, (int)destSize);
			return src==null ? 22 : 34;
		}
		Buffer.MemoryCopy(src, dest, destSize, count);
		return 0;
	}

	/// <summary>
	/// memcpy_s for ranges that may overlap.
	/// </summary>
	internal unsafe static int bpf(void* dest, uint destSize, void* src, uint count)
	{
		return memcpy_s(dest, destSize, src, count);
	}

	private unsafe static void Zero(void* p, int byteCount)
	{
		for(int i=0; i<byteCount; i++)
		{
			((byte*)p)[i]=0;
		}
	}

	private unsafe static bool Same(void* a, void* b, int byteCount)
	{
		for(int i=0; i<byteCount; i++)
		{
			if(((byte*)a)[i]!=((byte*)b)[i])
			{
				return false;
			}
		}
		return true;
	}

	internal static double ceil(double x)
	{
		return Math.Ceiling(x);
	}

	internal static void AfxThrowInvalidArgException()
	{
		throw new ArgumentException();
	}

	internal static void AfxThrowMemoryException()
	{
		throw new OutOfMemoryException();
	}

	/// <summary>
	/// Frees a half-built object through its deleting destructor while an exception unwinds.
	/// </summary>
	internal unsafe static void ___CxxCallUnwindDelDtor(delegate*<void*, void> dtor, void* p)
	{
		dtor(p);
	}

	internal unsafe static void azo(void* p)
	{
		delete(p);
	}

	/// <summary>
	/// Copies the two slots of an exception pointer.
	/// </summary>
	internal unsafe static void __ExceptionPtrCopy(void* dest, void* src)
	{
		*((int*)dest)=*((int*)src);
		*((int*)((byte*)dest+4))=*((int*)((byte*)src+4));
	}

	// Strings

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cga(ATL.CSimpleStringT* self)
	{
		return chb(self)==0;
	}

	internal unsafe static int chb(ATL.CSimpleStringT* self)
	{
		return *((int*)(*((byte**)self)-4));
	}

	internal unsafe static sbyte* chc(ATL.CSimpleStringT* self)
	{
		return *((sbyte**)self);
	}

	internal unsafe static void cgp(ATL.CStringT* self)
	{
		sbyte empty=0;
		*((sbyte**)self)=null;
		cgq(self, &empty);
	}

	internal unsafe static void cgp(ATL.CStringT* self, ATL.CStringT* other)
	{
		*((sbyte**)self)=null;
		cgq(self, other);
	}

	/// <summary>
	/// Assigns a copy of lpsz. The new text is stored before the old is released, so a string can
	/// be assigned its own text.
	/// </summary>
	internal unsafe static void cgq(ATL.CStringT* self, sbyte* lpsz)
	{
		int length=0;
		while(lpsz[length]!=0)
		{
			length++;
		}
		byte* block=(byte*)@new((uint)(length+5));
		*((int*)block)=length;
		Buffer.MemoryCopy(lpsz, block+4, length+1, length+1);
		sbyte* old=*((sbyte**)self);
		*((sbyte**)self)=(sbyte*)(block+4);
		if(old!=null)
		{
			delete((byte*)old-4);
		}
	}

	internal unsafe static void cgq(ATL.CStringT* self, ATL.CStringT* other)
	{
		cgq(self, chc((ATL.CSimpleStringT*)other));
	}

	internal unsafe static void cgr(ATL.CStringT* self)
	{
		delete(*((byte**)self)-4);
	}

	/// <summary>
	/// Empties a string array: releases each string, then the buffer.
	/// </summary>
	internal unsafe static void cgo(CStringArray* self)
	{
		for(int i=0; i<*((int*)((byte*)self+8)); i++)
		{
			cgr((ATL.CStringT*)(*((byte**)((byte*)self+4))+i*4));
		}
		chd(*((void**)((byte*)self+4)));
		*((void**)((byte*)self+4))=null;
		*((int*)((byte*)self+8))=0;
		*((int*)((byte*)self+12))=0;
	}

	internal unsafe static void cgn(MStringArray* self, MStringArray* other)
	{
		if(self==other)
		{
			return;
		}
		cgo((CStringArray*)self);
		int count=*((int*)((byte*)other+8));
		byte* data=count!=0 ? (byte*)civ((uint)(count*4)) : null;
		for(int i=0; i<count; i++)
		{
			cgp((ATL.CStringT*)(data+i*4), (ATL.CStringT*)(*((byte**)((byte*)other+4))+i*4));
		}
		*((byte**)((byte*)self+4))=data;
		*((int*)((byte*)self+8))=count;
		*((int*)((byte*)self+12))=count;
	}

	// Arrays

	/// <summary>
	/// Sets the element count; new elements are zeroed. Count 0 frees the buffer. A grow-by of -1
	/// keeps the one stored at +16; the buffer grows by at least that much.
	/// </summary>
	private unsafe static void SetSize(void* self, int nNewSize, int nGrowBy, int elementSize)
	{
		if(nNewSize<0)
		{
			AfxThrowInvalidArgException();
		}
		if(nGrowBy>=0)
		{
			*((int*)((byte*)self+16))=nGrowBy;
		}
		int size=*((int*)((byte*)self+8));
		int capacity=*((int*)((byte*)self+12));
		byte* data=*((byte**)((byte*)self+4));
		if(nNewSize==0)
		{
			chd(data);
			data=null;
			capacity=0;
		}
		else if(nNewSize>capacity)
		{
			int newCapacity=Math.Max(nNewSize, capacity+Math.Max(*((int*)((byte*)self+16)), 1));
			byte* newData=(byte*)civ((uint)(newCapacity*elementSize));
			if(size!=0)
			{
				memcpy_s(newData, (uint)(newCapacity*elementSize), data, (uint)(size*elementSize));
			}
			chd(data);
			data=newData;
			capacity=newCapacity;
		}
		if(nNewSize>size)
		{
			Zero(data+size*elementSize, (nNewSize-size)*elementSize);
		}
		*((byte**)((byte*)self+4))=data;
		*((int*)((byte*)self+8))=nNewSize;
		*((int*)((byte*)self+12))=capacity;
	}

	/// <summary>
	/// Makes room for nCount elements at nIndex, moving the tail up; an index past the end grows
	/// the array to it. Returns the first element of the gap.
	/// </summary>
	private unsafe static byte* OpenGap(void* self, int nIndex, int nCount, int elementSize)
	{
		if(nIndex<0 || nCount<=0)
		{
			AfxThrowInvalidArgException();
		}
		int size=*((int*)((byte*)self+8));
		if(nIndex>=size)
		{
			SetSize(self, nIndex+nCount, -1, elementSize);
		}
		else
		{
			SetSize(self, size+nCount, -1, elementSize);
			byte* at=*((byte**)((byte*)self+4))+nIndex*elementSize;
			uint tail=(uint)((size-nIndex)*elementSize);
			bpf(at+nCount*elementSize, tail, at, tail);
			Zero(at, nCount*elementSize);
		}
		return *((byte**)((byte*)self+4))+nIndex*elementSize;
	}

	internal unsafe static void cgd(CObArray* self, int nNewSize, int nGrowBy)
	{
		SetSize(self, nNewSize, nGrowBy, 4);
	}

	internal unsafe static void byr(DoubleArray* self, int nNewSize, int nGrowBy)
	{
		SetSize(self, nNewSize, nGrowBy, 8);
	}

	internal unsafe static void bzm(UIntArray* self, int nNewSize, int nGrowBy)
	{
		SetSize(self, nNewSize, nGrowBy, 4);
	}

	internal unsafe static void cah(IntArray* self, int nNewSize, int nGrowBy)
	{
		SetSize(self, nNewSize, nGrowBy, 4);
	}

	/// <summary>
	/// Sets element nIndex, growing the array when nIndex is at or past the end.
	/// </summary>
	private unsafe static void SetAtGrow<T>(void* self, int nIndex, T newElement) where T : unmanaged
	{
		if(nIndex<0)
		{
			AfxThrowInvalidArgException();
		}
		if(nIndex>=*((int*)((byte*)self+8)))
		{
			SetSize(self, nIndex+1, -1, sizeof(T));
		}
		*(*((T**)((byte*)self+4))+nIndex)=newElement;
	}

	internal unsafe static void cgh(CObArray* self, int nIndex, CObject* newElement)
	{
		SetAtGrow(self, nIndex, (IntPtr)newElement);
	}

	internal unsafe static void byy(DoubleArray* self, int nIndex, double* newElement)
	{
		SetAtGrow(self, nIndex, *newElement);
	}

	internal unsafe static void bzt(UIntArray* self, int nIndex, uint* newElement)
	{
		SetAtGrow(self, nIndex, *newElement);
	}

	internal unsafe static void cao(IntArray* self, int nIndex, int* newElement)
	{
		SetAtGrow(self, nIndex, *newElement);
	}

	/// <summary>
	/// Inserts nCount copies of newElement at nIndex.
	/// </summary>
	internal unsafe static void cgg(CObArray* self, int nIndex, CObject* newElement, int nCount)
	{
		CObject** at=(CObject**)OpenGap(self, nIndex, nCount, 4);
		for(int i=0; i<nCount; i++)
		{
			at[i]=newElement;
		}
	}

	/// <summary>
	/// Inserts every element of pNewArray at nStartIndex.
	/// </summary>
	internal unsafe static void cgg(CObArray* self, int nStartIndex, CObArray* pNewArray)
	{
		if(pNewArray==null)
		{
			AfxThrowInvalidArgException();
		}
		int count=*((int*)((byte*)pNewArray+8));
		if(count>0)
		{
			CObject** at=(CObject**)OpenGap(self, nStartIndex, count, 4);
			for(int i=0; i<count; i++)
			{
				at[i]=*(*((CObject***)((byte*)pNewArray+4))+i);
			}
		}
	}

	/// <summary>
	/// Takes element nIndex out of the array and returns it; the elements after it move down.
	/// </summary>
	internal unsafe static CObject* cgi(MObArray* self, int nIndex)
	{
		int size=*((int*)((byte*)self+8));
		if(nIndex<0 || nIndex>=size)
		{
			AfxThrowInvalidArgException();
		}
		CObject** at=*((CObject***)((byte*)self+4))+nIndex;
		CObject* element=*at;
		uint tail=(uint)((size-nIndex-1)*4);
		bpf(at, tail, at+1, tail);
		*((int*)((byte*)self+8))=size-1;
		return element;
	}

	/// <summary>
	/// Empties an array that owns its elements: each is deleted, then the buffer is freed.
	/// </summary>
	internal unsafe static void cge(MObArray* self)
	{
		for(int i=0; i<*((int*)((byte*)self+8)); i++)
		{
			delete(*(*((void***)((byte*)self+4))+i));
		}
		cgd((CObArray*)self, 0, -1);
	}

	/// <summary>
	/// Teardown: an array that owns its elements (the int at +20) deletes them; the buffer is
	/// freed either way.
	/// </summary>
	internal unsafe static void cgs(MObArray* self)
	{
		if(*((int*)((byte*)self+20))!=0)
		{
			cge(self);
		}
		else
		{
			cgd((CObArray*)self, 0, -1);
		}
	}

	internal unsafe static void cct(FieldDefPtrArray* self, FieldDefPtrArray* other)
	{
		if(self!=other)
		{
			int count=*((int*)((byte*)other+8));
			cgd((CObArray*)self, count, -1);
			memcpy_s(*((void**)((byte*)self+4)), (uint)(count*4), *((void**)((byte*)other+4)), (uint)(count*4));
		}
	}

	/// <summary>
	/// Appends src's elements to self: the same pointers when shareElements is set, else copies made
	/// through aqz.
	/// </summary>
	internal unsafe static void axn(IdentDatePtrArray* self, IdentDatePtrArray* src, [MarshalAs(UnmanagedType.U1)] bool shareElements)
	{
		for(int i=0; i<*((int*)((byte*)src+8)); i++)
		{
			IdentDate* element=*(*((IdentDate***)((byte*)src+4))+i);
			cgh((CObArray*)self, *((int*)((byte*)self+8)), (CObject*)(shareElements ? element : aqz(element)));
		}
	}

	// Field definitions: FieldDefs holds them inline, 0x70 bytes each; FieldDefPtrs points at them.

	/// <summary>
	/// Field-definition teardown. The files show no member it releases.
	/// </summary>
	internal unsafe static void cid(FieldDef* self)
	{
	}

	internal unsafe static void cie(FieldDef* self, FieldDef* other)
	{
		Buffer.MemoryCopy(other, self, 0x70, 0x70);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cit(FieldDefs* self, FieldDefs* other)
	{
		int count=*((int*)((byte*)self+8));
		return count==*((int*)((byte*)other+8))
			&& Same(*((void**)((byte*)self+4)), *((void**)((byte*)other+4)), count*0x70);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ciw(FieldDefPtrs* self, FieldDefPtrs* other)
	{
		int count=*((int*)((byte*)self+8));
		if(count!=*((int*)((byte*)other+8)))
		{
			return false;
		}
		for(int i=0; i<count; i++)
		{
			if(!Same(*(*((void***)((byte*)self+4))+i), *(*((void***)((byte*)other+4))+i), 0x70))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Inserts nCount copies of newElement at nIndex, copied through cie.
	/// </summary>
	internal unsafe static void ccl(FieldDefArray* self, int nIndex, FieldDef* newElement, int nCount)
	{
		byte* at=OpenGap(self, nIndex, nCount, 0x70);
		for(int i=0; i<nCount; i++)
		{
			cie((FieldDef*)(at+i*0x70), newElement);
		}
	}

	/// <summary>
	/// Tears down every definition, then frees the buffer.
	/// </summary>
	internal unsafe static void ccn(FieldDefArray* self)
	{
		for(int i=0; i<*((int*)((byte*)self+8)); i++)
		{
			cid((FieldDef*)(*((byte**)((byte*)self+4))+i*0x70));
		}
		SetSize(self, 0, -1, 0x70);
	}

	// Dates: a COleDateTime is a double serial at +0 and a status at +8 (0 valid, 2 null).

	/// <summary>
	/// Less-than counterpart of azf: orders only two valid dates, through the mapping of azh.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool azi(ATL.COleDateTime* self, ATL.COleDateTime* date)
	{
		if(*((int*)((byte*)self+8))==0 && 0==*((int*)((byte*)date+8)))
		{
			return azh(*((double*)self))<azh(*((double*)date));
		}
		return false;
	}

	/// <summary>
	/// Not-equal: dates are equal when their statuses match and are status 0 within the tolerance
	/// aze uses, or status 2.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool azl(ATL.COleDateTime* self, ATL.COleDateTime* date)
	{
		int v=*((int*)((byte*)self+8));
		if(v!=*((int*)((byte*)date+8)))
		{
			return true;
		}
		if(v==0)
		{
			return !(*((double*)self)+5.787037037037037E-06>*((double*)date) && *((double*)self)-5.787037037037037E-06<*((double*)date));
		}
		return v!=2;
	}

	/// <summary>
	/// Returns 1 when the two OraDate fields (44 bytes, from +8 to +52 of an IdentDate) match.
	/// </summary>
	internal unsafe static int cgt(OraDate* self, OraDate* other)
	{
		return Same(self, other, 44) ? 1 : 0;
	}

	/// <summary>
	/// Copy constructor of the 64-byte IdentDate.
	/// </summary>
	internal unsafe static IdentDate* cgw(IdentDate* self, IdentDate* other)
	{
		Buffer.MemoryCopy(other, self, 64, 64);
		return self;
	}

	// Trees: the head node is at +4; a node links left at +0, parent at +4 and right at +8, holds
	// its value at +12 and its nil flag at +21, 24 bytes in all.

	internal unsafe static void ata(std.bq* self)
	{
		avv(self, *avy(self));
		delete(*((void**)((byte*)self+4)));
	}

	internal unsafe static void atc(std.br* self)
	{
		awe(self, *awh(self));
		delete(*((void**)((byte*)self+4)));
	}

	internal unsafe static void ate(std.bs* self)
	{
		awn(self, *awq(self));
		delete(*((void**)((byte*)self+4)));
	}

	internal unsafe static std.ci._Node* axs(uint _Count, sbyte* hint)
	{
		return (std.ci._Node*)@new(_Count*24);
	}

	internal unsafe static std.cl._Node* axw(uint _Count, sbyte* hint)
	{
		return (std.cl._Node*)@new(_Count*24);
	}

	internal unsafe static std.co._Node* aya(uint _Count, sbyte* hint)
	{
		return (std.co._Node*)@new(_Count*24);
	}

	/// <summary>
	/// An iterator made without a node points at none.
	/// </summary>
	internal unsafe static void axd(std.cw* self)
	{
		*((void**)self)=null;
	}

	internal unsafe static void axf(std.cx* self)
	{
		*((void**)self)=null;
	}

	internal unsafe static void axh(std.cy* self)
	{
		*((void**)self)=null;
	}

	// Archives: the mode is at +0x18 (bit 0 set when loading), the buffer cursor at +0x28 and its
	// end at +0x2c. The archive's file is not here, so a transfer that passes the end of the
	// buffer fails.

	private unsafe static byte* Take(CArchive* archive, int byteCount)
	{
		byte* at=*((byte**)((byte*)archive+0x28));
		if(at+byteCount>*((byte**)((byte*)archive+0x2c)))
		{
			AfxThrowInvalidArgException();
		}
		*((byte**)((byte*)archive+0x28))=at+byteCount;
		return at;
	}

	/// <summary>
	/// Reads a count: a 16-bit value, or 0xFFFF followed by the 32-bit value.
	/// </summary>
	internal unsafe static uint cii(CArchive* archive)
	{
		ushort count=*((ushort*)Take(archive, 2));
		return count!=0xFFFF ? count : *((uint*)Take(archive, 4));
	}

	internal unsafe static void cij(CArchive* archive, uint count)
	{
		if(count<0xFFFF)
		{
			*((ushort*)Take(archive, 2))=(ushort)count;
		}
		else
		{
			*((ushort*)Take(archive, 2))=0xFFFF;
			*((uint*)Take(archive, 4))=count;
		}
	}

	/// <summary>
	/// Writes the elements to the archive when storing, reads them from it when loading.
	/// </summary>
	private unsafe static void Serialize<T>(CArchive* archive, T* data, int count) where T : unmanaged
	{
		byte* at=Take(archive, count*sizeof(T));
		if((*((int*)((byte*)archive+0x18))&1)==0)
		{
			Buffer.MemoryCopy(data, at, count*sizeof(T), count*sizeof(T));
		}
		else
		{
			Buffer.MemoryCopy(at, data, count*sizeof(T), count*sizeof(T));
		}
	}

	internal unsafe static void cdb(CArchive* archive, double* data, int count)
	{
		Serialize(archive, data, count);
	}

	internal unsafe static void cdd(CArchive* archive, uint* data, int count)
	{
		Serialize(archive, data, count);
	}

	// Analytics teardown: the files show no member these release.

	internal unsafe static void aso(CEmpowerAnalyticsUtil* self)
	{
	}

	internal unsafe static void asp(CEmpowerAnalyticsUtil* self)
	{
	}

	internal unsafe static void bag(CProjectAnalytics* self)
	{
	}

	internal unsafe static void bko(CUserAnalytics* self)
	{
	}

	internal unsafe static void bfx(CSystemAnalytics* self)
	{
	}

	// Oracle connections and cursors. The client library is not here: no environment is made and
	// no connection opens, so these report OCI_ERROR (-1).

	/// <summary>
	/// Constructs a connection: handles at +12, +16 and +28 empty, not connected (+20), and the
	/// service name at +36.
	/// </summary>
	internal unsafe static SqlConnection* cgz(SqlConnection* self, int bInit, sbyte* service)
	{
		*((int*)((byte*)self+12))=0;
		*((int*)((byte*)self+16))=0;
		*((int*)((byte*)self+20))=0;
		*((int*)((byte*)self+28))=0;
		cgp((ATL.CStringT*)((byte*)self+36));
		if(service!=null)
		{
			cgq((ATL.CStringT*)((byte*)self+36), service);
		}
		return self;
	}

	internal unsafe static int cgy(SqlConnection* pSet, sbyte* service, sbyte* schema, sbyte* szPassword)
	{
		return -1;
	}

	internal static void cha(int mode, int threaded)
	{
	}

	internal unsafe static int aqt(SqlCursor* self, sbyte* varname, sbyte* buffer, int length)
	{
		return aqt(self, varname, buffer, length, null);
	}

	internal unsafe static int aqt(SqlCursor* self, sbyte* varname, sbyte* buffer, int length, short* indicator)
	{
		return -1;
	}

	internal unsafe static void aqw(SqlCursor* self, [MarshalAs(UnmanagedType.U1)] bool bFree)
	{
	}
}
