internal partial class Module1
{
	/// <summary>
	/// Runs __ExceptionPtrCopy from _Rhs into self and returns self, so the call can be chained
	/// like an assignment.
	/// </summary>
	internal unsafe static std._Exception_ptr* aqc(std._Exception_ptr* self, std._Exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy(self, _Rhs);
		return self;
	}

	internal unsafe static void aqd(std._Iterator_base0* self, void* other)
	{
	}

	/// <summary>
	/// Copies the first 4-byte word of _Parent into the first word of self. When _Parent is null,
	/// self is left as it was.
	/// </summary>
	internal unsafe static void aqg(std._Iterator_base12* self, std._Container_base12* _Parent)
	{
		if(_Parent != null)
		{
			*((int*)self)=*((int*)_Parent);
		}
	}

	/// <summary>
	/// Returns self unchanged; nothing is read from other.
	/// </summary>
	internal unsafe static std.bf* aqh(std.bf* self, std.bf* other)
	{
		return self;
	}

	/// <summary>
	/// Reports the result of cga on the string held at offset 36 as 1 or 0 rather than as a bool.
	/// </summary>
	internal unsafe static int aqi(SqlConnection* self)
	{
		return cga((ATL.CSimpleStringT*)((byte*)self+36)) ? 1 : 0;
	}

	/// <summary>
	/// Returns the character buffer that chc gives for the string at offset 36, so it shares
	/// storage with the connection object.
	/// </summary>
	internal unsafe static sbyte* aqj(SqlConnection* self)
	{
		return chc((ATL.CSimpleStringT*)((byte*)self+36));
	}

	/// <summary>
	/// Copies two things from pConnect: the string at offset 36 through cgq, and the int at offset
	/// 20. The other offsets are not touched.
	/// </summary>
	internal unsafe static void aqk(SqlConnection* self, SqlConnection* pConnect)
	{
		cgq((ATL.CStringT*)((byte*)self+36), (ATL.CStringT*)((byte*)pConnect+36));
		*((int*)((byte*)self+20))=*((int*)((byte*)pConnect+20));
	}

	/// <summary>
	/// Zeroes only the int at offset 20, which is the same slot that aqk copies across.
	/// </summary>
	internal unsafe static void aql(SqlConnection* self)
	{
		*((int*)((byte*)self+20))=0;
	}

	/// <summary>
	/// Fills both out parameters from fixed slots: ppError from offset 16 and ppSvcCtx from offset
	/// 28. Each write moves 4 bytes, so the layout relies on 4-byte pointer slots.
	/// </summary>
	internal unsafe static void aqm(SqlConnection* self, OCIError** ppError, OCISvcCtx** ppSvcCtx)
	{
		*((int*)ppError)=*((int*)((byte*)self+16));
		*((int*)ppSvcCtx)=*((int*)((byte*)self+28));
	}

	/// <summary>
	/// Writes the 4-byte slot at offset 12 into *ppEnv.
	/// </summary>
	internal unsafe static void aqn(SqlConnection* self, OCIEnv** ppEnv)
	{
		*((int*)ppEnv)=*((int*)((byte*)self+12));
	}

	internal unsafe static void aqo()
	{
		cha(0, 1);
	}

	/// <summary>
	/// Allocates a 44-byte connection, builds it with cgz(conn, 1, service), then passes the result
	/// and the three strings to cgy and returns what cgy returns.
	/// </summary>
	internal unsafe static int aqp(sbyte* service, sbyte* schema, sbyte* szPassword)
	{
		SqlConnection* conn;
		SqlConnection* pSet;

		conn=(SqlConnection*)@new(44);
		try
		{
			// If allocation returned null, cgz is skipped and cgy receives a null pSet.
			if(conn!=null)
			{
				pSet=cgz(conn, 1, service);
			}
			else
			{
				pSet = null;
			}
		}
		catch
		{
			// If cgz throws, the raw block is freed through the unwind helper before the exception
			// goes on, so a failed construction does not leave the 44 bytes allocated.
			___CxxCallUnwindDelDtor(&azo, conn);
			throw;
		}
		return cgy(pSet, service, schema, szPassword);
	}

	/// <summary>
	/// Calls cgz with 0 and a null service, which differs from the 1 and service that aqp passes.
	/// </summary>
	internal unsafe static void aqq(SqlConnection* self)
	{
		cgz(self, 0, null);
	}

	/// <summary>
	/// Forwards to the buffer overload with chb+1 as the length, so the terminator is counted; a
	/// 5-character string passes 6.
	/// </summary>
	internal unsafe static int aqt(SqlCursor* self, sbyte* varname, ATL.CStringT* @var)
	{
		return aqt(self, varname, chc((ATL.CSimpleStringT*)@var), chb((ATL.CSimpleStringT*)@var)+1);
	}

	/// <summary>
	/// Same as the overload above, but it also forwards the indicator pointer.
	/// </summary>
	internal unsafe static int aqt(SqlCursor* self, sbyte* varname, ATL.CStringT* @var, short* indicator)
	{
		return aqt(self, varname, chc((ATL.CSimpleStringT*)@var), chb((ATL.CSimpleStringT*)@var)+1, indicator);
	}

	/// <summary>
	/// Always returns 0 and reads nothing.
	/// </summary>
	internal unsafe static int aqu(SqlCursor* self)
	{
		return 0;
	}

	internal unsafe static SqlCursor* aqv(SqlCursor* self, SqlCursor* other)
	{
		return self;
	}

	internal unsafe static SqlCursor* aqw(SqlCursor* self, SqlCursor* other)
	{
		return self;
	}

	/// <summary>
	/// Forwards to aqw with a second argument of false; aqw returns self and has no other effect.
	/// </summary>
	internal unsafe static void aqx(SqlCursor* self)
	{
		aqw(self , false);
	}

	internal unsafe static IdentDate* aqz(IdentDate* self)
	{
		IdentDate* v;
		IdentDate* pSet;

		// Allocates 64 bytes and copies self through cgw. If cgw throws, the memory is freed before
		// rethrowing. It returns null if allocation failed.
		v=(IdentDate*)@new(64);
		try
		{
			if(v!=null)
			{
				pSet=cgw(v, self);
			}
			else
			{
				pSet = null;
			}
		}
		catch
		{
			___CxxCallUnwindDelDtor(&azo, v);
			throw;
		}
		return pSet;
	}

	/// <summary>
	/// Returns the int at offset 4, reinterpreted as unsigned, so -1 becomes 4294967295.
	/// </summary>
	internal unsafe static uint ara(IdentDate* self)
	{
		return (uint)*((int*)((byte*)self+4));
	}

	/// <summary>
	/// Returns 1 only when the ints at offset 4 match and cgt reports the OraDate values at offset
	/// 8 as equal by returning nonzero; otherwise it returns 0.
	/// </summary>
	internal unsafe static int ard(IdentDate* self, IdentDate* other)
	{
		int v;
		if(*((int*)((byte*)self+4))==*((int*)((byte*)other+4)) && cgt((OraDate*)((byte*)self+8), (OraDate*)((byte*)other+8))!=0)
		{
			v=1;
		}
		else
		{
			v=0;
		}
		return v;
	}

	/// <summary>
	/// Returns 0 only when the ints at offset 4 match and azl is false for the COleDateTime values
	/// at offset 52; any other case returns 1. This compares a different date field from ard, which
	/// uses offset 8.
	/// </summary>
	internal unsafe static int are(IdentDate* self, IdentDate* other)
	{
		int v;
		if(*((int*)((byte*)self+4))==*((int*)((byte*)other+4)) && !azl((ATL.COleDateTime*)((byte*)self+52), (ATL.COleDateTime*)((byte*)other+52)))
		{
			v=0;
		}
		else
		{
			v=1;
		}
		return v;
	}

	/// <summary>
	/// This method and the next three each compare only the COleDateTime at offset 52, through azi,
	/// azg, azf and aze. The int at offset 4 is ignored, so two entries with different values there
	/// can still compare as ordered or equal.
	/// </summary>
	internal unsafe static int arf(IdentDate* self, IdentDate* other)
	{
		return azi((ATL.COleDateTime*)((byte*)self+52), (ATL.COleDateTime*)((byte*)other+52)) ? 1 : 0;
	}

	internal unsafe static int arg(IdentDate* self, IdentDate* other)
	{
		return azg((ATL.COleDateTime*)((byte*)self+52), (ATL.COleDateTime*)((byte*)other+52)) ? 1 : 0;
	}

	internal unsafe static int arh(IdentDate* self, IdentDate* other)
	{
		return azf((ATL.COleDateTime*)((byte*)self+52), (ATL.COleDateTime*)((byte*)other+52)) ? 1 : 0;
	}

	internal unsafe static int ari(IdentDate* self, IdentDate* other)
	{
		return aze((ATL.COleDateTime*)((byte*)self+52), (ATL.COleDateTime*)((byte*)other+52)) ? 1 : 0;
	}

	/// <summary>
	/// Passes the array to cgs as its base type, which is the same call atf makes before any
	/// delete.
	/// </summary>
	internal unsafe static void arn(IdentDatePtrArray* self)
	{
		cgs((MObArray*)self);
	}

	/// <summary>
	/// Assigns other into self through axm, which clears self and then copies, and returns self for
	/// chaining.
	/// </summary>
	internal unsafe static IdentDates* arp(IdentDates* self, IdentDates* other)
	{
		axm((IdentDatePtrArray*)self, (IdentDatePtrArray*)other);
		return self;
	}

	/// <summary>
	/// Password is handled as a CStringT at offset 0, so each method here forwards to the string
	/// call on the same pointer.
	/// </summary>
	internal unsafe static Password* art(Password* self)
	{
		cgp((ATL.CStringT*)self);
		return self;
	}

	internal unsafe static void aru(Password* self)
	{
		cgr((ATL.CStringT*)self);
	}

	internal unsafe static Password* arv(Password* self, sbyte* lpsz)
	{
		cgq((ATL.CStringT*)self, lpsz);
		return self;
	}

	internal unsafe static Password* art(Password* self, Password* other)
	{
		cgp((ATL.CStringT*)self, (ATL.CStringT*)other);
		return self;
	}

	internal unsafe static Password* arv(Password* self, Password* other)
	{
		cgq((ATL.CStringT*)self, (ATL.CStringT*)other);
		return self;
	}

	/// <summary>
	/// Passes the string array at offset 16 to cgo; the scalar fields in front of it need no
	/// cleanup.
	/// </summary>
	internal unsafe static void arw(CProjectAnalyticsRow* self)
	{
		MStringArray* pAccounts=(MStringArray*)((byte*)self+16);
		cgo((CStringArray*)pAccounts);
	}

	/// <summary>
	/// Copies the four scalar fields, then the string array at offset 16, and returns self for
	/// chaining.
	/// </summary>
	internal unsafe static CProjectAnalyticsRow* arx(CProjectAnalyticsRow* self, CProjectAnalyticsRow* other)
	{
		*((int*)self)=*((int*)other);
		*((int*)((byte*)self+4))=*((int*)((byte*)other+4));
		*((int*)((byte*)self+8))=*((int*)((byte*)other+8));
		*((float*)((byte*)self+12))=*((float*)((byte*)other+12));
		cgn((MStringArray*)((byte*)self+16), (MStringArray*)((byte*)other+16));
		return self;
	}

	internal unsafe static void asa(std.bj* self)
	{
		ata((std.bq*)self);
	}

	/// <summary>
	/// Same array release at offset 16 as for the project row.
	/// </summary>
	internal unsafe static void asb(CUserAnalyticsRow* self)
	{
		MStringArray* pAccounts=(MStringArray*)((byte*)self+16);
		cgo((CStringArray*)pAccounts);
	}

	/// <summary>
	/// Same copy order as arx: three ints, a float at offset 12, then the string array at offset 16
	/// through cgn.
	/// </summary>
	internal unsafe static CUserAnalyticsRow* asc(CUserAnalyticsRow* self, CUserAnalyticsRow* other)
	{
		*((int*)self)=*((int*)other);
		*((int*)((byte*)self+4))=*((int*)((byte*)other+4));
		*((int*)((byte*)self+8))=*((int*)((byte*)other+8));
		*((float*)((byte*)self+12))=*((float*)((byte*)other+12));
		cgn((MStringArray*)((byte*)self+16), (MStringArray*)((byte*)other+16));
		return self;
	}

	internal unsafe static void asf(std.bk* self)
	{
		atc((std.br*)self);
	}

	/// <summary>
	/// The system row holds a string at offset 16, so its string array sits at offset 20. The
	/// scalars are copied first, then the string through cgq, then the array through cgn.
	/// </summary>
	internal unsafe static CSystemAnalyticsRow* ash(CSystemAnalyticsRow* self, CSystemAnalyticsRow* other)
	{
		*((int*)self)=*((int*)other);
		*((int*)((byte*)self+4))=*((int*)((byte*)other+4));
		*((int*)((byte*)self+8))=*((int*)((byte*)other+8));
		*((float*)((byte*)self+12))=*((float*)((byte*)other+12));
		cgq((ATL.CStringT*)((byte*)self+16), (ATL.CStringT*)((byte*)other+16));
		cgn((MStringArray*)((byte*)self+20), (MStringArray*)((byte*)other+20));
		return self;
	}

	internal unsafe static void ask(std.bl* self)
	{
		ate((std.bs*)self);
	}

	/// <summary>
	/// Calls aso first and asp last. In between, the members at offsets 8, 36 and 64 are handled in
	/// rising offset order; changing that order changes when each member is handled relative to aso
	/// and asp.
	/// </summary>
	internal unsafe static void asn(CEmpowerAnalyticsUtil* self)
	{
		aso(self);
		bag((CProjectAnalytics*)((byte*)self+8));
		bko((CUserAnalytics*)((byte*)self+36));
		bfx((CSystemAnalytics*)((byte*)self+64));
		asp(self);
	}

	/// <summary>
	/// Valid indexes run from 0 to count-1, where the count is at offset 8. The result points into
	/// the buffer whose address is at offset 4; with count 3, index 3 is rejected.
	/// </summary>
	internal unsafe static IdentDate** ass(IdentDatePtrArray* self, int nIndex)
	{
		if(nIndex>=0 && nIndex<*((int*)((byte*)self+8)))
		{
			return *((IdentDate***)((byte*)self+4))+nIndex;
		}
		// For any index outside the range, AfxThrowInvalidArgException is called. The null return
		// after it is reached only if that call returns.
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// Gets the element through cgi and casts it to IdentDate.
	/// </summary>
	internal unsafe static IdentDate* asu(IdentDatePtrArray* self, int nIndex)
	{
		return (IdentDate*)cgi((MObArray*)self, nIndex);
	}

	internal unsafe static void asv(IdentDatePtrArray* self, int nIndex, IdentDate* newElement)
	{
		cgh((CObArray*)self, nIndex, (CObject*)newElement);
	}

	/// <summary>
	/// Appends by setting the element at index count through cgh, and returns that index. With 4
	/// elements the new one lands at 4, and 4 is returned.
	/// </summary>
	internal unsafe static int asw(IdentDatePtrArray* self, IdentDate* newElement)
	{
		int v;
		v=*((int*)((byte*)self+8));
		cgh((CObArray*)self, v, (CObject*)newElement);
		return v;
	}

	/// <summary>
	/// Passes newElement and nCount at nIndex on to cgg.
	/// </summary>
	internal unsafe static void asx(IdentDatePtrArray* self, int nIndex, IdentDate* newElement, int nCount)
	{
		cgg((CObArray*)self, nIndex, (CObject*)newElement, nCount);
	}

	/// <summary>
	/// Passes every element of pNewArray at nStartIndex on to the two-array form of cgg.
	/// </summary>
	internal unsafe static void asx(IdentDatePtrArray* self, int nStartIndex, IdentDatePtrArray* pNewArray)
	{
		cgg((CObArray*)self, nStartIndex, (CObArray*)pNewArray);
	}

	/// <summary>
	/// Has the same bounds check as ass, against the count at offset 8.
	/// </summary>
	internal unsafe static IdentDate** cjp(IdentDatePtrArray* self, int nIndex)
	{
		if(nIndex>=0 && nIndex<*((int*)((byte*)self+8)))
		{
			return *((IdentDate***)((byte*)self+4))+nIndex;
		}
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// Deleting destructor: bit 0 of flags decides whether the memory is freed after cgs runs. The
	/// pointer is returned either way.
	/// </summary>
	internal unsafe static void* atf(IdentDatePtrArray* self, uint flags)
	{
		cgs((MObArray*)self);
		if((flags&1)!=0)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Frees the block whose address is at offset 4; the object itself stays allocated.
	/// </summary>
	internal unsafe static void atj(std.bw* self)
	{
		delete(*((void**)((byte*)self+4)));
	}

	internal unsafe static std.bt* atk(std.bt* self)
	{
		return self;
	}

	internal unsafe static void atn(std.cb* self)
	{
		delete(*((void**)((byte*)self+4)));
	}

	internal unsafe static std.bx* ato(std.bx* self)
	{
		return self;
	}

	internal unsafe static void atr(std.cf* self)
	{
		delete(*((void**)((byte*)self+4)));
	}

	internal unsafe static std.cc* ats(std.cc* self)
	{
		return self;
	}

	/// <summary>
	/// Copies the 4-byte word at self+4 into result and returns result. aue and atz do the same for
	/// their own types.
	/// </summary>
	internal unsafe static std.cg* atu(std.bq* self, std.cg* result)
	{
		*((int*)result)=*((int*)((byte*)self+4));
		return result;
	}

	internal unsafe static std.bt* atk(std.bt* self, std.bt* other)
	{
		return self;
	}

	/// <summary>
	/// Frees only the node; the value inside it is not released here.
	/// </summary>
	internal unsafe static void atx(std.ch* self, std.ci._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static std.cj* atz(std.br* self, std.cj* result)
	{
		*((int*)result)=*((int*)((byte*)self+4));
		return result;
	}

	internal unsafe static std.bx* ato(std.bx* self, std.bx* other)
	{
		return self;
	}

	internal unsafe static void auc(std.ck* self, std.cl._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static std.cm* aue(std.bs* self, std.cm* result)
	{
		*((int*)result)=*((int*)((byte*)self+4));
		return result;
	}

	internal unsafe static std.cc* ats(std.cc* self, std.cc* other)
	{
		return self;
	}

	internal unsafe static void auh(std.cn* self, std.co._Node* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Reads the node pointer stored at offset 4 of self; avv, avx and avy walk from this same
	/// pointer.
	/// </summary>
	internal unsafe static std.ci._Node** auj(std.bq* self)
	{
		return *((std.ci._Node***)((byte*)self+4));
	}

	/// <summary>
	/// The byte at offset 20 of a node is returned here; the byte at offset 21, returned by aul, is
	/// the flag the recursive erase tests to decide whether a node is real.
	/// </summary>
	internal unsafe static sbyte* auk(std.ci._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode+20);
	}

	internal unsafe static sbyte* aul(std.ci._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode+21);
	}

	/// <summary>
	/// Three link slots sit at offsets 0, 4 and 8 of each node, returned by aum, aun and auo. avv
	/// follows offset 8 recursively and offset 0 in its loop.
	/// </summary>
	internal unsafe static std.ci._Node** aum(std.ci._Node* _Pnode)
	{
		return (std.ci._Node**)_Pnode;
	}

	internal unsafe static std.ci._Node** aun(std.ci._Node* _Pnode)
	{
		return (std.ci._Node**)((byte*)_Pnode+4);
	}

	internal unsafe static std.ci._Node** auo(std.ci._Node* _Pnode)
	{
		return (std.ci._Node**)((byte*)_Pnode+8);
	}

	/// <summary>
	/// Copies *_Parg into a local that is never used, and returns self unchanged.
	/// </summary>
	internal unsafe static std.ci* aup(std.ci* self, std.aj* _Parg, std.bt* _Al)
	{
		std.aj _Arg;
		_Arg=*_Parg;
		return self;
	}

	/// <summary>
	/// Passes _Count and a null hint to axs and returns the node it gives.
	/// </summary>
	internal unsafe static std.ci._Node* auq(std.ch* self, uint _Count)
	{
		return axs(_Count, null);
	}

	/// <summary>
	/// The cl tree follows the same node layout as ci: links at offsets 0, 4 and 8, a byte at 20, a
	/// flag byte at 21 and the value at 12.
	/// </summary>
	internal unsafe static std.cl._Node** aus(std.br* self)
	{
		return *((std.cl._Node***)((byte*)self+4));
	}

	internal unsafe static sbyte* aut(std.cl._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode+20);
	}

	internal unsafe static sbyte* auu(std.cl._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode+21);
	}

	internal unsafe static std.cl._Node** auv(std.cl._Node* _Pnode)
	{
		return (std.cl._Node**)_Pnode;
	}

	internal unsafe static std.cl._Node** auw(std.cl._Node* _Pnode)
	{
		return (std.cl._Node**)((byte*)_Pnode+4);
	}

	internal unsafe static std.cl._Node** aux(std.cl._Node* _Pnode)
	{
		return (std.cl._Node**)((byte*)_Pnode+8);
	}

	internal unsafe static std.cl* auy(std.cl* self, std.aj* _Parg, std.bx* _Al)
	{
		std.aj _Arg;
		_Arg=*_Parg;
		return self;
	}

	internal unsafe static std.cl._Node* auz(std.ck* self, uint _Count)
	{
		return axw(_Count, null);
	}

	/// <summary>
	/// The co tree uses the same layout again, with its value held at offset 12.
	/// </summary>
	internal unsafe static std.co._Node** avb(std.bs* self)
	{
		return *((std.co._Node***)((byte*)self+4));
	}

	internal unsafe static sbyte* avc(std.co._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode+20);
	}

	internal unsafe static sbyte* avd(std.co._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode+21);
	}

	internal unsafe static std.co._Node** ave(std.co._Node* _Pnode)
	{
		return (std.co._Node**)_Pnode;
	}

	internal unsafe static std.co._Node** avf(std.co._Node* _Pnode)
	{
		return (std.co._Node**)((byte*)_Pnode+4);
	}

	internal unsafe static std.co._Node** avg(std.co._Node* _Pnode)
	{
		return (std.co._Node**)((byte*)_Pnode+8);
	}

	internal unsafe static std.co* avh(std.co* self, std.aj* _Parg, std.cc* _Al)
	{
		std.aj _Arg;
		_Arg=*_Parg;
		return self;
	}

	internal unsafe static std.co._Node* avi(std.cn* self, uint _Count)
	{
		return aya(_Count, null);
	}

	/// <summary>
	/// Stores _Pnode as the iterator's only word; _Plist is not recorded.
	/// </summary>
	internal unsafe static std.cg* avj(std.cg* self, std.ci._Node* _Pnode, std.bw* _Plist)
	{
		*((std.ci._Node**)self)=_Pnode;
		return self;
	}

	/// <summary>
	/// Two iterators are equal when their first 4-byte words, the node pointers, match. avm returns
	/// the opposite result.
	/// </summary>
	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avl(std.af* self, std.af* _Right)
	{
		return *((int*)self)==*((int*)_Right) ? true : false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avm(std.af* self, std.af* _Right)
	{
		return *((int*)self)==*((int*)_Right) ? false : true;
	}

	internal unsafe static std.cj* avn(std.cj* self, std.cl._Node* _Pnode, std.cb* _Plist)
	{
		*((std.cl._Node**)self)=_Pnode;
		return self;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avp(std.ag* self, std.ag* _Right)
	{
		return *((int*)self)==*((int*)_Right) ? true : false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avq(std.ag* self, std.ag* _Right)
	{
		return *((int*)self)==*((int*)_Right) ? false : true;
	}

	internal unsafe static std.cm* avr(std.cm* self, std.co._Node* _Pnode, std.cf* _Plist)
	{
		*((std.co._Node**)self)=_Pnode;
		return self;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avt(std.ah* self, std.ah* _Right)
	{
		return *((int*)self)==*((int*)_Right) ? true : false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avu(std.ah* self, std.ah* _Right)
	{
		return *((int*)self)==*((int*)_Right) ? false : true;
	}

	/// <summary>
	/// Erases the whole subtree under _Rootnode. Each node's offset-8 branch is cleared
	/// recursively, then the walk moves to the node at offset 0. Each visited node has its string
	/// at offset 12 released through axq and is then deleted. A node whose flag byte at offset 21
	/// is nonzero stops the walk and is never freed.
	/// </summary>
	internal unsafe static void avv(std.bq* self, std.ci._Node* _Rootnode)
	{
		std.ci._Node* _Pnode;
		_Pnode=_Rootnode;
		if(*((sbyte*)((byte*)_Rootnode+21))==0)
		{
			std.bt* alloc;
			alloc=(std.bt*)((byte*)self+13);
			do
			{
				avv(self , *((std.ci._Node**)((byte*)_Pnode+8)));
				// The next node must be read before the delete, because _Rootnode's memory is gone
				// once it is deleted.
				_Pnode=*((std.ci._Node**)_Pnode);
				axq(alloc, (std.cq*)((byte*)_Rootnode+12));
				delete(_Rootnode);
				_Rootnode=_Pnode;
			} while(*((sbyte*)((byte*)_Pnode+21))==0);
		}
	}

	/// <summary>
	/// Returns the address of the slot at offset 8 inside the node that self+4 points to. avy
	/// returns the slot at offset 4 of the same node.
	/// </summary>
	internal unsafe static std.ci._Node** avx(std.bq* self)
	{
		return (std.ci._Node**)(*((byte**)((byte*)self+4))+8);
	}

	internal unsafe static std.ci._Node** avy(std.bq* self)
	{
		return (std.ci._Node**)(*((byte**)((byte*)self+4))+4);
	}

	/// <summary>
	/// A node's value starts 12 bytes in, after its three 4-byte link slots.
	/// </summary>
	internal unsafe static std.cq* awa(std.ci._Node* _Pnode)
	{
		return (std.cq*)((byte*)_Pnode+12);
	}

	internal unsafe static std.cr* awd(std.cr* self, std.aj _Parg)
	{
		return self;
	}

	/// <summary>
	/// Follows the same recursive erase as avv, with axu releasing each value.
	/// </summary>
	internal unsafe static void awe(std.br* self, std.cl._Node* _Rootnode)
	{
		std.cl._Node* _Pnode;
		_Pnode=_Rootnode;
		if(*((sbyte*)((byte*)_Rootnode+21))==0)
		{
			std.bx* alloc;
			alloc=(std.bx*)((byte*)self+13);
			do
			{
				awe(self , *((std.cl._Node**)((byte*)_Pnode+8)));
				_Pnode=*((std.cl._Node**)_Pnode);
				axu(alloc, (std.cs*)((byte*)_Rootnode+12));
				delete(_Rootnode);
				_Rootnode=_Pnode;
			} while(*((sbyte*)((byte*)_Pnode+21))==0);
		}
	}

	internal unsafe static std.cl._Node** awg(std.br* self)
	{
		return (std.cl._Node**)(*((byte**)((byte*)self+4))+8);
	}

	internal unsafe static std.cl._Node** awh(std.br* self)
	{
		return (std.cl._Node**)(*((byte**)((byte*)self+4))+4);
	}

	internal unsafe static std.cs* awj(std.cl._Node* _Pnode)
	{
		return (std.cs*)((byte*)_Pnode+12);
	}

	internal unsafe static std.ct* awm(std.ct* self, std.aj _Parg)
	{
		return self;
	}

	/// <summary>
	/// Follows the same erase again, with axy releasing each value.
	/// </summary>
	internal unsafe static void awn(std.bs* self, std.co._Node* _Rootnode)
	{
		std.co._Node* _Pnode;
		_Pnode=_Rootnode;
		if(*((sbyte*)((byte*)_Rootnode+21))==0)
		{
			std.cc* alloc;
			alloc=(std.cc*)((byte*)self+13);
			do
			{
				awn(self , *((std.co._Node**)((byte*)_Pnode+8)));
				_Pnode=*((std.co._Node**)_Pnode);
				axy(alloc, (std.cu*)((byte*)_Rootnode+12));
				delete(_Rootnode);
				_Rootnode=_Pnode;
			} while(*((sbyte*)((byte*)_Pnode+21))==0);
		}
	}

	internal unsafe static std.co._Node** awp(std.bs* self)
	{
		return (std.co._Node**)(*((byte**)((byte*)self+4))+8);
	}

	internal unsafe static std.co._Node** awq(std.bs* self)
	{
		return (std.co._Node**)(*((byte**)((byte*)self+4))+4);
	}

	internal unsafe static std.cu* aws(std.co._Node* _Pnode)
	{
		return (std.cu*)((byte*)_Pnode+12);
	}

	internal unsafe static std.cv* awv(std.cv* self, std.aj _Parg)
	{
		return self;
	}

	internal unsafe static std.af* aww(std.af* self, std.ci._Node* _Pnode, std.bw* _Plist)
	{
		*((std.ci._Node**)self)=_Pnode;
		return self;
	}

	/// <summary>
	/// Runs axd on the same memory, seen as an std.cw, and returns self.
	/// </summary>
	internal unsafe static std.af* avk(std.af* self)
	{
		axd((std.cw*)self);
		return self;
	}

	/// <summary>
	/// Reads the node pointer from the iterator's first word.
	/// </summary>
	internal unsafe static std.ci._Node* awx(std.cw* self)
	{
		return *((std.ci._Node**)self);
	}

	internal unsafe static std.ag* awy(std.ag* self, std.cl._Node* _Pnode, std.cb* _Plist)
	{
		*((std.cl._Node**)self)=_Pnode;
		return self;
	}

	internal unsafe static std.ag* avo(std.ag* self)
	{
		axf((std.cx*)self);
		return self;
	}

	internal unsafe static std.cl._Node* awz(std.cx* self)
	{
		return *((std.cl._Node**)self);
	}

	internal unsafe static std.ah* axa(std.ah* self, std.co._Node* _Pnode, std.cf* _Plist)
	{
		*((std.co._Node**)self)=_Pnode;
		return self;
	}

	internal unsafe static std.ah* avs(std.ah* self)
	{
		axh((std.cy*)self);
		return self;
	}

	internal unsafe static std.co._Node* axb(std.cy* self)
	{
		return *((std.co._Node**)self);
	}

	/// <summary>
	/// Sets the node pointer and ignores _Plist, like avj.
	/// </summary>
	internal unsafe static std.cw* axc(std.cw* self, std.ci._Node* _Pnode, std.bw* _Plist)
	{
		*((std.ci._Node**)self)=_Pnode;
		return self;
	}

	internal unsafe static std.cx* axe(std.cx* self, std.cl._Node* _Pnode, std.cb* _Plist)
	{
		*((std.cl._Node**)self)=_Pnode;
		return self;
	}

	internal unsafe static std.cy* axg(std.cy* self, std.co._Node* _Pnode, std.cf* _Plist)
	{
		*((std.co._Node**)self)=_Pnode;
		return self;
	}

	/// <summary>
	/// Drains donor into self: it keeps taking donor's element 0 until donor's count reaches zero.
	/// This loop ends only if cgi shrinks donor on each call. The value at self+8 is read through a
	/// pointer each time, so every append lands at self's current end.
	/// </summary>
	internal unsafe static void axi(IdentDatePtrArray* self, IdentDatePtrArray* donor)
	{
		IdentDate* v;
		if(*((int*)((byte*)donor+8))>0)
		{
			int* count;
			count=(int*)((byte*)self+8);
			do
			{
				v=(IdentDate*)cgi((MObArray*)donor, 0);
				cgh((CObArray*)self, *count, (CObject*)v);
			} while(*((int*)((byte*)donor+8))>0);
		}
	}

	/// <summary>
	/// Returns self's element count from before the append, which is the index of the first appended
	/// element.
	/// </summary>
	internal unsafe static int axj(IdentDatePtrArray* self, IdentDatePtrArray* src)
	{
		int v;
		v=*((int*)((byte*)self+8));
		// The false flag here is the one axl replaces with true.
		axn(self, src, false);
		return v;
	}

	/// <summary>
	/// When the int at offset 20 is nonzero, cge empties self; otherwise cgd removes every element,
	/// with -1 meaning all of them. Self-assignment is skipped so src is not cleared before it is
	/// copied.
	/// </summary>
	internal unsafe static void axk(IdentDatePtrArray* self, IdentDatePtrArray* src)
	{
		if(self!=src)
		{
			if(*((int*)((byte*)self+20))!=0)
			{
				// cge is used only when the int at offset 20 is nonzero. azd writes that int, and
				// axl resets it to 0.
				cge((MObArray*)self);
			}
			else
			{
				cgd((CObArray*)self, 0, -1);
			}
			axn(self, src, false);
		}
	}

	/// <summary>
	/// Passes true to axn and then zeroes the int at offset 20. After this, a later clear of self goes
	/// through cgd rather than cge.
	/// </summary>
	internal unsafe static void axl(IdentDatePtrArray* self, IdentDatePtrArray* src)
	{
		if(self!=src)
		{
			// Unlike axk, the offset-20 flag is not checked here: cgd always runs, and the flag is
			// cleared only after the copy.
			cgd((CObArray*)self, 0, -1);
			axn(self, src, true);
			*((int*)((byte*)self+20))=0;
		}
	}

	/// <summary>
	/// Assignment operator with the same clear-then-copy order as axk. It returns self so calls can be
	/// chained.
	/// </summary>
	internal unsafe static IdentDatePtrArray* axm(IdentDatePtrArray* self, IdentDatePtrArray* rhs)
	{
		// Returning early on self-assignment keeps rhs from being emptied before it is read.
		if(self==rhs)
		{
			return self;
		}
		if(*((int*)((byte*)self+20))!=0)
		{
			cge((MObArray*)self);
		}
		else
		{
			cgd((CObArray*)self, 0, -1);
		}
		axn(self, rhs, false);
		return self;
	}

	/// <summary>
	/// Swaps the two bytes through a temporary, so each pointer must point to a writable byte.
	/// </summary>
	internal unsafe static void axo(sbyte* _Left, sbyte* _Right)
	{
		sbyte _Tmp;
		_Tmp=*_Left;
		*_Left=*_Right;
		*_Right=_Tmp;
	}

	internal unsafe static std.cq* axp(std.cq* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Releases the string at _Pdest; the allocator argument is not used. axu and axy do the same
	/// for their own types.
	/// </summary>
	internal unsafe static void axq(std.bt* _Alval, std.cq* _Pdest)
	{
		cgr((ATL.CStringT*)_Pdest);
	}

	/// <summary>
	/// Returns self without copying anything from other.
	/// </summary>
	internal unsafe static std.ch* axr(std.ch* self, std.bt* other)
	{
		return self;
	}

	internal unsafe static std.cs* axt(std.cs* _Val)
	{
		return _Val;
	}

	internal unsafe static void axu(std.bx* _Alval, std.cs* _Pdest)
	{
		cgr((ATL.CStringT*)_Pdest);
	}

	internal unsafe static std.ck* axv(std.ck* self, std.bx* other)
	{
		return self;
	}

	internal unsafe static std.cu* axx(std.cu* _Val)
	{
		return _Val;
	}

	internal unsafe static void axy(std.cc* _Alval, std.cu* _Pdest)
	{
		cgr((ATL.CStringT*)_Pdest);
	}

	internal unsafe static std.cn* axz(std.cn* self, std.cc* other)
	{
		return self;
	}

	/// <summary>
	/// ayb, ayc and ayd each release the string at _Ptr and ignore self.
	/// </summary>
	internal unsafe static void ayb(std.bt* self, std.cq* _Ptr)
	{
		cgr((ATL.CStringT*)_Ptr);
	}

	internal unsafe static void ayc(std.bx* self, std.cs* _Ptr)
	{
		cgr((ATL.CStringT*)_Ptr);
	}

	internal unsafe static void ayd(std.cc* self, std.cu* _Ptr)
	{
		cgr((ATL.CStringT*)_Ptr);
	}

	internal unsafe static sbyte* aye(sbyte* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ayf(std.cq* _Ptr)
	{
		cgr((ATL.CStringT*)_Ptr);
	}

	internal unsafe static void ayg(std.cs* _Ptr)
	{
		cgr((ATL.CStringT*)_Ptr);
	}

	internal unsafe static void ayh(std.cu* _Ptr)
	{
		cgr((ATL.CStringT*)_Ptr);
	}

	/// <summary>
	/// Bit 0 of flags decides whether self is deleted after its string is released.
	/// </summary>
	internal unsafe static void* ayi(std.cq* self, uint flags)
	{
		cgr((ATL.CStringT*)self);
		if((flags&1)!=0)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Like ayi: the string is released first, and the object is deleted only when bit 0 of flags
	/// is set. Flags of 1 free it, and flags of 0 leave it allocated.
	/// </summary>
	internal unsafe static void* ayj(std.cs* self, uint flags)
	{
		cgr((ATL.CStringT*)self);
		if((flags&1)!=0)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Has the same flag handling as ayj for the std.cu type.
	/// </summary>
	internal unsafe static void* ayk(std.cu* self, uint flags)
	{
		cgr((ATL.CStringT*)self);
		if((flags&1)!=0)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// From here to ayq, each method only releases the string stored at the start of its object.
	/// </summary>
	internal unsafe static void ayl(std.cq* self)
	{
		cgr((ATL.CStringT*)self);
	}

	internal unsafe static void aym(std.cs* self)
	{
		cgr((ATL.CStringT*)self);
	}

	internal unsafe static void ayn(std.cu* self)
	{
		cgr((ATL.CStringT*)self);
	}

	internal unsafe static void ayo(std.cz* self)
	{
		cgr((ATL.CStringT*)self);
	}

	internal unsafe static void ayp(std.da* self)
	{
		cgr((ATL.CStringT*)self);
	}

	internal unsafe static void ayq(std.db* self)
	{
		cgr((ATL.CStringT*)self);
	}

	/// <summary>
	/// Calls cgd with start 0 and -1 for the range, the same call axk uses to clear every element.
	/// </summary>
	internal unsafe static void ayr(CObArray* self)
	{
		cgd(self, 0, -1);
	}

	/// <summary>
	/// Returns the element count stored at offset 8, the same field the bounds checks test.
	/// </summary>
	internal unsafe static int ays(CObArray* self)
	{
		return *((int*)((byte*)self+8));
	}

	/// <summary>
	/// Has the same range check as ass, but returns a CObject slot from the buffer at offset 4.
	/// </summary>
	internal unsafe static CObject** ayt(CObArray* self, int nIndex)
	{
		if(nIndex>=0 && nIndex<*((int*)((byte*)self+8)))
		{
			return *((CObject***)((byte*)self+4))+nIndex;
		}
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// Appends at the current count and returns the new element's index, as asw does.
	/// </summary>
	internal unsafe static int ayu(CObArray* self, CObject* newElement)
	{
		int v;
		v=*((int*)((byte*)self+8));
		cgh(self, v, newElement);
		return v;
	}

	internal unsafe static CObject** ayw(CObArray* self, int nIndex)
	{
		if(nIndex>=0 && nIndex<*((int*)((byte*)self+8)))
		{
			return *((CObject***)((byte*)self+4))+nIndex;
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal unsafe static void ayz(CObject* self)
	{
	}

	internal unsafe static void aza(CObject* self, CDumpContext* dc)
	{
	}

	/// <summary>
	/// Sends the array to cgo as a CStringArray.
	/// </summary>
	internal unsafe static void azc(MStringArray* self)
	{
		cgo((CStringArray*)self);
	}

	/// <summary>
	/// Stores selfDelete at offset 20; axk and axm test this int to pick cge over cgd.
	/// </summary>
	internal unsafe static void azd(MObArray* self, int selfDelete)
	{
		*((int*)((byte*)self+20))=selfDelete;
	}

	/// <summary>
	/// Returns true when azf says self is later than date. It also returns true when both status
	/// ints at offset 8 are equal and either both are 2, or both are 0 with values within
	/// 5.787037037037037E-06 of each other. Any other status pair gives false.
	/// </summary>
	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool aze(ATL.COleDateTime* self, ATL.COleDateTime* date)
	{
		int v;
		if(azf(self, date))
		{
			return true;
		}
		v=*((int*)((byte*)self+8));
		if(v==*((int*)((byte*)date+8)))
		{
			// Two valid values that differ by less than the tolerance count as equal here, so 1.0
			// and 1.000001 pass this test.
			if(v==0)
			{
				if(*((double*)self)+5.787037037037037E-06>*((double*)date) && *((double*)self)-5.787037037037037E-06<*((double*)date))
				{
					return true;
				}
			}
			else if(v==2)
			{
				return true;
			}
		}
		return false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool azf(ATL.COleDateTime* self, ATL.COleDateTime* date)
	{
		// Compares only when both status ints are 0; any other status makes the result false, even
		// when the values differ.
		if(*((int*)((byte*)self+8))==0 && 0==*((int*)((byte*)date+8)))
		{
			double v;
			double dTimeLeft;
			double val;
			double temp;
			val=*((double*)self);
			// Values above the negative tolerance are compared as they are. Lower values are
			// mapped with ceil(val) minus (val minus ceil(val)). For -1.25, ceil gives -1, and -1
			// - (-0.25) = -0.75, which is the value that gets compared.
			if(val>-5.787037037037037E-06)
			{
				temp=val;
			}
			else
			{
				dTimeLeft=ceil(val);
				temp=dTimeLeft-(val-dTimeLeft);
			}
			v=*((double*)date);
			if(v>-5.787037037037037E-06)
			{
				val=v;
			}
			else
			{
				dTimeLeft=ceil(v);
				val=dTimeLeft-(v-dTimeLeft);
			}
			// The comparison is strict, so equal mapped values give false.
			return temp>val;
		}
		return false;
	}

	/// <summary>
	/// Same shape as aze, but the first test goes through azi instead of azf; then come the same
	/// tolerance and status-2 cases.
	/// </summary>
	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool azg(ATL.COleDateTime* self, ATL.COleDateTime* date)
	{
		int v;
		if(azi(self, date))
		{
			return true;
		}
		v=*((int*)((byte*)self+8));
		if(v==*((int*)((byte*)date+8)))
		{
			if(v==0)
			{
				if(*((double*)self)+5.787037037037037E-06>*((double*)date) && *((double*)self)-5.787037037037037E-06<*((double*)date))
				{
					return true;
				}
			}
			else if(v==2)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Applies the same mapping as azf to a single value. For -2.5, ceil gives -2 and the result is
	/// -2 - (-0.5) = -1.5. A value of 0.3 is returned unchanged.
	/// </summary>
	internal unsafe static double azh(double date)
	{
		double dTimeLeft;
		double val;
		if(date>-5.787037037037037E-06)
		{
			val=date;
		}
		else
		{
			dTimeLeft=ceil(date);
			val=dTimeLeft-(date-dTimeLeft);
		}
		return val;
	}
}
