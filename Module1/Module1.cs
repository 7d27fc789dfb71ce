internal partial class Module1
{
	internal unsafe static std._Exception_ptr* aqc(std._Exception_ptr* h, std._Exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy((void*)h, (void*)_Rhs);
		return h;
	}

	internal unsafe static void aqd(std._Iterator_base0* h, void* l)
	{
	}

	internal unsafe static void aqg(std._Iterator_base12* h, std._Container_base12* _Parent)
	{
		if(_Parent != null)
		{
			*((int*)((void*)h))=*((int*)((void*)_Parent));
		}
	}

	internal unsafe static std.bf* aqh(std.bf* h, std.bf* l)
	{
		return h;
	}

	internal unsafe static int aqi(SqlConnection* h)
	{
		return cga((ATL.bm*)((byte*)h+36)) ? 1 : 0;
	}

	internal unsafe static sbyte* aqj(SqlConnection* h)
	{
		return chc((ATL.bm*)((byte*)h+36));
	}

	internal unsafe static void aqk(SqlConnection* h, SqlConnection* pConnect)
	{
		// Copies the string at offset 36 and the int at offset 20 from pConnect. The remaining
		// fields at offsets 12, 16 and 28 are not copied.
		cgq((ATL.bh*)((byte*)h+36), (ATL.bh*)((byte*)pConnect+36));
		*((int*)((byte*)h+20))=*((int*)((byte*)pConnect+20));
	}

	internal unsafe static void aql(SqlConnection* h)
	{
		*((int*)((byte*)h+20))=(int)0;
	}

	/// <summary>
	/// Returns the handles stored at offsets 16 and 28. It copies the pointer values only and does
	/// not affect their lifetime.
	/// </summary>
	internal unsafe static void aqm(SqlConnection* h, OCIError** ppError, OCISvcCtx** ppSvcCtx)
	{
		*((int*)ppError)=*((int*)((byte*)h+16));
		*((int*)ppSvcCtx)=*((int*)((byte*)h+28));
	}

	internal unsafe static void aqn(SqlConnection* h, OCIEnv** ppEnv)
	{
		*((int*)ppEnv)=*((int*)((byte*)h+12));
	}

	internal unsafe static void aqo()
	{
		cha(0, 1);
	}

	internal unsafe static int aqp(sbyte* service, sbyte* schema, sbyte* szPassword)
	{
		SqlConnection* conn;
		SqlConnection* pSet;

		// Allocates 44 bytes. If cgz throws, the unwind helper frees the allocation before
		// rethrowing. A failed allocation gives pSet as null, which is still passed to cgy.
		conn=(SqlConnection*)@new((uint)44);
		try
		{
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
			___CxxCallUnwindDelDtor(&azo, (void*)conn);
			throw;
		}
		return cgy(pSet, service, schema, szPassword);
	}

	internal unsafe static void aqq(SqlConnection* h)
	{
		cgz(h, 0, null);
	}

	internal unsafe static int aqt(SqlCursor* h, sbyte* varname, ATL.bh* @var)
	{
		// Length passed on is chb plus one, which leaves room for the terminating null.
		return aqt(h, varname, chc((ATL.bm*)@var), chb((ATL.bm*)@var)+1);
	}

	internal unsafe static int aqt(SqlCursor* h, sbyte* varname, ATL.bh* @var, short* indicator)
	{
		return aqt(h, varname, chc((ATL.bm*)@var), chb((ATL.bm*)@var)+1, indicator);
	}

	internal unsafe static int aqu(SqlCursor* h)
	{
		return 0;
	}

	internal unsafe static SqlCursor* aqv(SqlCursor* h, SqlCursor* l)
	{
		return h;
	}

	internal unsafe static SqlCursor* aqw(SqlCursor* h, SqlCursor* l)
	{
		return h;
	}

	internal unsafe static void aqx(SqlCursor* h)
	{
		aqw(h , false);
	}

	internal unsafe static IdentDate* aqz(IdentDate* h)
	{
		IdentDate* v;
		IdentDate* pSet;

		// Allocates 64 bytes and copies h through cgw. If cgw throws, the memory is freed before
		// rethrowing. It returns null if allocation failed.
		v=(IdentDate*)@new((uint)64);
		try
		{
			if(v!=null)
			{
				pSet=cgw(v, h);
			}
			else
			{
				pSet = null;
			}
		}
		catch
		{
			___CxxCallUnwindDelDtor(&azo, (void*)v);
			throw;
		}
		return pSet;
	}

	internal unsafe static uint ara(IdentDate* h)
	{
		return (uint)*((int*)((byte*)h+4));
	}

	/// <summary>
	/// Returns 1 only when the ints at offset 4 match and cgt reports a nonzero result for the
	/// OraDate fields at offset 8.
	/// </summary>
	internal unsafe static int ard(IdentDate* h, IdentDate* l)
	{
		int v;
		if(*((int*)((byte*)h+4))==*((int*)((byte*)l+4)) && cgt((OraDate*)((byte*)h+8), (OraDate*)((byte*)l+8))!=0)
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
	/// Uses different fields from ard: this compares the COleDateTime at offset 52, not the
	/// OraDate. It returns 0 only when the offset-4 ints match and azl is false for the dates. Any
	/// difference in the int forces 1.
	/// </summary>
	internal unsafe static int are(IdentDate* h, IdentDate* l)
	{
		int v;
		if(*((int*)((byte*)h+4))==*((int*)((byte*)l+4)) && !azl((ATL.COleDateTime*)((byte*)h+52), (ATL.COleDateTime*)((byte*)l+52)))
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
	/// arf, arg, arh and ari compare only the COleDateTime at offset 52 and ignore the int at
	/// offset 4. A status other than 0 goes through the rules in azf and aze.
	/// </summary>
	internal unsafe static int arf(IdentDate* h, IdentDate* l)
	{
		return azi((ATL.COleDateTime*)((byte*)h+52), (ATL.COleDateTime*)((byte*)l+52)) ? 1 : 0;
	}

	internal unsafe static int arg(IdentDate* h, IdentDate* l)
	{
		return azg((ATL.COleDateTime*)((byte*)h+52), (ATL.COleDateTime*)((byte*)l+52)) ? 1 : 0;
	}

	internal unsafe static int arh(IdentDate* h, IdentDate* l)
	{
		return azf((ATL.COleDateTime*)((byte*)h+52), (ATL.COleDateTime*)((byte*)l+52)) ? 1 : 0;
	}

	internal unsafe static int ari(IdentDate* h, IdentDate* l)
	{
		return aze((ATL.COleDateTime*)((byte*)h+52), (ATL.COleDateTime*)((byte*)l+52)) ? 1 : 0;
	}

	internal unsafe static void arn(bi* h)
	{
		cgs((MObArray*)h);
	}

	internal unsafe static IdentDates* arp(IdentDates* h, IdentDates* l)
	{
		axm((bi*)h, (bi*)l);
		return h;
	}

	internal unsafe static Password* art(Password* h)
	{
		cgp((ATL.bh*)h);
		return h;
	}

	internal unsafe static void aru(Password* h)
	{
		cgr((ATL.bh*)h);
	}

	internal unsafe static Password* arv(Password* h, sbyte* lpsz)
	{
		cgq((ATL.bh*)h, lpsz);
		return h;
	}

	internal unsafe static Password* art(Password* h, Password* l)
	{
		cgp((ATL.bh*)h, (ATL.bh*)l);
		return h;
	}

	internal unsafe static Password* arv(Password* h, Password* l)
	{
		cgq((ATL.bh*)h, (ATL.bh*)l);
		return h;
	}

	internal unsafe static void arw(CProjectAnalyticsRow* h)
	{
		MStringArray* pAccounts=(MStringArray*)((byte*)h+16);
		cgo((CStringArray*)pAccounts);
	}

	/// <summary>
	/// Copies the four scalar fields, then the string array at offset 16, and returns h for
	/// chaining.
	/// </summary>
	internal unsafe static CProjectAnalyticsRow* arx(CProjectAnalyticsRow* h, CProjectAnalyticsRow* l)
	{
		*((int*)h)=*((int*)l);
		*((int*)((byte*)h+4))=*((int*)((byte*)l+4));
		*((int*)((byte*)h+8))=*((int*)((byte*)l+8));
		*((float*)((byte*)h+12))=*((float*)((byte*)l+12));
		cgn((MStringArray*)((byte*)h+16), (MStringArray*)((byte*)l+16));
		return h;
	}

	internal unsafe static void asa(std.bj* h)
	{
		ata((std.bq*)h);
	}

	internal unsafe static void asb(CUserAnalyticsRow* h)
	{
		MStringArray* pAccounts=(MStringArray*)((byte*)h+16);
		cgo((CStringArray*)pAccounts);
	}

	internal unsafe static CUserAnalyticsRow* asc(CUserAnalyticsRow* h, CUserAnalyticsRow* l)
	{
		*((int*)h)=*((int*)l);
		*((int*)((byte*)h+4))=*((int*)((byte*)l+4));
		*((int*)((byte*)h+8))=*((int*)((byte*)l+8));
		*((float*)((byte*)h+12))=*((float*)((byte*)l+12));
		cgn((MStringArray*)((byte*)h+16), (MStringArray*)((byte*)l+16));
		return h;
	}

	internal unsafe static void asf(std.bk* h)
	{
		atc((std.br*)h);
	}

	/// <summary>
	/// This row type has an extra string at offset 16, so its array sits at offset 20 instead.
	/// </summary>
	internal unsafe static CSystemAnalyticsRow* ash(CSystemAnalyticsRow* h, CSystemAnalyticsRow* l)
	{
		*((int*)h)=*((int*)l);
		*((int*)((byte*)h+4))=*((int*)((byte*)l+4));
		*((int*)((byte*)h+8))=*((int*)((byte*)l+8));
		*((float*)((byte*)h+12))=*((float*)((byte*)l+12));
		cgq((ATL.bh*)((byte*)h+16), (ATL.bh*)((byte*)l+16));
		cgn((MStringArray*)((byte*)h+20), (MStringArray*)((byte*)l+20));
		return h;
	}

	internal unsafe static void ask(std.bl* h)
	{
		ate((std.bs*)h);
	}

	/// <summary>
	/// Runs aso first, tears down the three analytics members in the order project, user, system,
	/// and finishes with asp.
	/// </summary>
	internal unsafe static void asn(CEmpowerAnalyticsUtil* h)
	{
		aso(h);
		bag((CProjectAnalytics*)((byte*)h+8));
		bko((CUserAnalytics*)((byte*)h+36));
		bfx((CSystemAnalytics*)((byte*)h+64));
		asp(h);
	}

	/// <summary>
	/// Bounds-checked element access: the count is at offset 8 and the data pointer at offset 4.
	/// Any index outside 0 to count-1 throws through AfxThrowInvalidArgException, and the null
	/// return after it is never reached.
	/// </summary>
	internal unsafe static IdentDate** ass(bi* h, int nIndex)
	{
		if(nIndex>=0 && nIndex<*((int*)((byte*)h+8)))
		{
			return *((IdentDate***)((byte*)h+4))+nIndex;
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal unsafe static IdentDate* asu(bi* h, int nIndex)
	{
		return (IdentDate*)cgi((MObArray*)h, nIndex);
	}

	internal unsafe static void asv(bi* h, int nIndex, IdentDate* newElement)
	{
		cgh((CObArray*)h, nIndex, (CObject*)newElement);
	}

	/// <summary>
	/// Appends at index count, so cgh grows the array. It returns the new element's index.
	/// </summary>
	internal unsafe static int asw(bi* h, IdentDate* newElement)
	{
		int v;
		v=*((int*)((byte*)h+8));
		cgh((CObArray*)h, v, (CObject*)newElement);
		return v;
	}

	internal unsafe static void asx(bi* h, int nIndex, IdentDate* newElement, int nCount)
	{
		cgg((CObArray*)h, nIndex, (CObject*)newElement, nCount);
	}

	internal unsafe static void asx(bi* h, int nStartIndex, bi* pNewArray)
	{
		cgg((CObArray*)h, nStartIndex, (CObArray*)pNewArray);
	}

	internal unsafe static IdentDate** cjp(bi* h, int nIndex)
	{
		if(nIndex>=0 && nIndex<*((int*)((byte*)h+8)))
		{
			return *((IdentDate***)((byte*)h+4))+nIndex;
		}
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// Deleting destructor: bit 0 of l decides whether the memory is freed after cgs runs. The
	/// pointer is returned either way.
	/// </summary>
	internal unsafe static void* atf(bi* h, uint l)
	{
		cgs((MObArray*)h);
		if((l&1)!=0)
		{
			delete((void*)h);
		}
		return (void*)h;
	}

	internal unsafe static void atj(std.bw* h)
	{
		delete(*((void**)((byte*)h+4)));
	}

	internal unsafe static std.bt* atk(std.bt* h)
	{
		return h;
	}

	internal unsafe static void atn(std.cb* h)
	{
		delete(*((void**)((byte*)h+4)));
	}

	internal unsafe static std.bx* ato(std.bx* h)
	{
		return h;
	}

	internal unsafe static void atr(std.cf* h)
	{
		delete(*((void**)((byte*)h+4)));
	}

	internal unsafe static std.cc* ats(std.cc* h)
	{
		return h;
	}

	internal unsafe static std.cg* atu(std.bq* h, std.cg* l)
	{
		*((int*)l)=*((int*)((byte*)h+4));
		return l;
	}

	internal unsafe static std.bt* atk(std.bt* h, std.bt* l)
	{
		return h;
	}

	internal unsafe static void atx(std.ch* h, std.ci._Node* _Ptr, uint __unnamed001)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static std.cj* atz(std.br* h, std.cj* l)
	{
		*((int*)l)=*((int*)((byte*)h+4));
		return l;
	}

	internal unsafe static std.bx* ato(std.bx* h, std.bx* l)
	{
		return h;
	}

	internal unsafe static void auc(std.ck* h, std.cl._Node* _Ptr, uint __unnamed001)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static std.cm* aue(std.bs* h, std.cm* l)
	{
		*((int*)l)=*((int*)((byte*)h+4));
		return l;
	}

	internal unsafe static std.cc* ats(std.cc* h, std.cc* l)
	{
		return h;
	}

	internal unsafe static void auh(std.cn* h, std.co._Node* _Ptr, uint __unnamed001)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static std.ci._Node** auj(std.bq* h)
	{
		return *((std.ci._Node***)((byte*)h+4));
	}

	internal unsafe static sbyte* auk(std.ci._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode+20);
	}

	internal unsafe static sbyte* aul(std.ci._Node* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode+21);
	}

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

	internal unsafe static std.ci* aup(std.ci* h, std.aj* _Parg, std.bt* _Al)
	{
		std.aj _Arg;
		_Arg=*_Parg;
		return h;
	}

	internal unsafe static std.ci._Node* auq(std.ch* h, uint _Count)
	{
		return axs(_Count, (sbyte*)null);
	}

	internal unsafe static std.cl._Node** aus(std.br* h)
	{
		return *((std.cl._Node***)((byte*)h+4));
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

	internal unsafe static std.cl* auy(std.cl* h, std.aj* _Parg, std.bx* _Al)
	{
		std.aj _Arg;
		_Arg=*_Parg;
		return h;
	}

	internal unsafe static std.cl._Node* auz(std.ck* h, uint _Count)
	{
		return axw(_Count, (sbyte*)null);
	}

	internal unsafe static std.co._Node** avb(std.bs* h)
	{
		return *((std.co._Node***)((byte*)h+4));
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

	internal unsafe static std.co* avh(std.co* h, std.aj* _Parg, std.cc* _Al)
	{
		std.aj _Arg;
		_Arg=*_Parg;
		return h;
	}

	internal unsafe static std.co._Node* avi(std.cn* h, uint _Count)
	{
		return aya(_Count, (sbyte*)null);
	}

	internal unsafe static std.cg* avj(std.cg* h, std.ci._Node* _Pnode, std.bw* _Plist)
	{
		*((std.ci._Node**)h)=_Pnode;
		return h;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avl(std.af* h, std.af* _Right)
	{
		return *((int*)h)==*((int*)_Right) ? true : false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avm(std.af* h, std.af* _Right)
	{
		return *((int*)h)==*((int*)_Right) ? false : true;
	}

	internal unsafe static std.cj* avn(std.cj* h, std.cl._Node* _Pnode, std.cb* _Plist)
	{
		*((std.cl._Node**)h)=_Pnode;
		return h;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avp(std.ag* h, std.ag* _Right)
	{
		return *((int*)h)==*((int*)_Right) ? true : false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avq(std.ag* h, std.ag* _Right)
	{
		return *((int*)h)==*((int*)_Right) ? false : true;
	}

	internal unsafe static std.cm* avr(std.cm* h, std.co._Node* _Pnode, std.cf* _Plist)
	{
		*((std.co._Node**)h)=_Pnode;
		return h;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avt(std.ah* h, std.ah* _Right)
	{
		return *((int*)h)==*((int*)_Right) ? true : false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool avu(std.ah* h, std.ah* _Right)
	{
		return *((int*)h)==*((int*)_Right) ? false : true;
	}

	/// <summary>
	/// Frees a subtree of a tree whose nodes carry a flag byte at offset 21. Zero there marks a
	/// real node; nonzero ends the walk. It recurses into the child at offset 8, then steps
	/// iteratively to the child at offset 0. Each node's string at offset 12 is released before the
	/// node itself is deleted.
	/// </summary>
	internal unsafe static void avv(std.bq* h, std.ci._Node* _Rootnode)
	{
		std.ci._Node* _Pnode;
		_Pnode=_Rootnode;
		if(*((sbyte*)((byte*)_Rootnode+21))==0)
		{
			std.bt* alloc;
			alloc=(std.bt*)((byte*)h+13);
			do
			{
				avv(h , *((std.ci._Node**)((byte*)_Pnode+8)));
				// The next node is read before the current one is deleted. Reading it afterwards
				// would touch freed memory.
				_Pnode=*((std.ci._Node**)_Pnode);
				axq(alloc, (std.cq*)((byte*)_Rootnode+12));
				delete((void*)_Rootnode);
				_Rootnode=_Pnode;
			} while(*((sbyte*)((byte*)_Pnode+21))==0);
		}
	}

	internal unsafe static std.ci._Node** avx(std.bq* h)
	{
		return (std.ci._Node**)(*((byte**)((byte*)h+4))+8);
	}

	internal unsafe static std.ci._Node** avy(std.bq* h)
	{
		return (std.ci._Node**)(*((byte**)((byte*)h+4))+4);
	}

	internal unsafe static std.cq* awa(std.ci._Node* _Pnode)
	{
		return (std.cq*)((byte*)_Pnode+12);
	}

	internal unsafe static std.cr* awd(std.cr* h, std.aj _Parg)
	{
		return h;
	}

	/// <summary>
	/// Same teardown as avv, for nodes whose string is released through axu.
	/// </summary>
	internal unsafe static void awe(std.br* h, std.cl._Node* _Rootnode)
	{
		std.cl._Node* _Pnode;
		_Pnode=_Rootnode;
		if(*((sbyte*)((byte*)_Rootnode+21))==0)
		{
			std.bx* alloc;
			alloc=(std.bx*)((byte*)h+13);
			do
			{
				awe(h , *((std.cl._Node**)((byte*)_Pnode+8)));
				_Pnode=*((std.cl._Node**)_Pnode);
				axu(alloc, (std.cs*)((byte*)_Rootnode+12));
				delete((void*)_Rootnode);
				_Rootnode=_Pnode;
			} while(*((sbyte*)((byte*)_Pnode+21))==0);
		}
	}

	internal unsafe static std.cl._Node** awg(std.br* h)
	{
		return (std.cl._Node**)(*((byte**)((byte*)h+4))+8);
	}

	internal unsafe static std.cl._Node** awh(std.br* h)
	{
		return (std.cl._Node**)(*((byte**)((byte*)h+4))+4);
	}

	internal unsafe static std.cs* awj(std.cl._Node* _Pnode)
	{
		return (std.cs*)((byte*)_Pnode+12);
	}

	internal unsafe static std.ct* awm(std.ct* h, std.aj _Parg)
	{
		return h;
	}

	/// <summary>
	/// Same teardown as avv, for nodes whose string is released through axy.
	/// </summary>
	internal unsafe static void awn(std.bs* h, std.co._Node* _Rootnode)
	{
		std.co._Node* _Pnode;
		_Pnode=_Rootnode;
		if(*((sbyte*)((byte*)_Rootnode+21))==0)
		{
			std.cc* alloc;
			alloc=(std.cc*)((byte*)h+13);
			do
			{
				awn(h , *((std.co._Node**)((byte*)_Pnode+8)));
				_Pnode=*((std.co._Node**)_Pnode);
				axy(alloc, (std.cu*)((byte*)_Rootnode+12));
				delete((void*)_Rootnode);
				_Rootnode=_Pnode;
			} while(*((sbyte*)((byte*)_Pnode+21))==0);
		}
	}

	internal unsafe static std.co._Node** awp(std.bs* h)
	{
		return (std.co._Node**)(*((byte**)((byte*)h+4))+8);
	}

	internal unsafe static std.co._Node** awq(std.bs* h)
	{
		return (std.co._Node**)(*((byte**)((byte*)h+4))+4);
	}

	internal unsafe static std.cu* aws(std.co._Node* _Pnode)
	{
		return (std.cu*)((byte*)_Pnode+12);
	}

	internal unsafe static std.cv* awv(std.cv* h, std.aj _Parg)
	{
		return h;
	}

	internal unsafe static std.af* aww(std.af* h, std.ci._Node* _Pnode, std.bw* _Plist)
	{
		*((std.ci._Node**)h)=_Pnode;
		return h;
	}

	internal unsafe static std.af* avk(std.af* h)
	{
		axd((std.cw*)h);
		return h;
	}

	internal unsafe static std.ci._Node* awx(std.cw* h)
	{
		return *((std.ci._Node**)h);
	}

	internal unsafe static std.ag* awy(std.ag* h, std.cl._Node* _Pnode, std.cb* _Plist)
	{
		*((std.cl._Node**)h)=_Pnode;
		return h;
	}

	internal unsafe static std.ag* avo(std.ag* h)
	{
		axf((std.cx*)h);
		return h;
	}

	internal unsafe static std.cl._Node* awz(std.cx* h)
	{
		return *((std.cl._Node**)h);
	}

	internal unsafe static std.ah* axa(std.ah* h, std.co._Node* _Pnode, std.cf* _Plist)
	{
		*((std.co._Node**)h)=_Pnode;
		return h;
	}

	internal unsafe static std.ah* avs(std.ah* h)
	{
		axh((std.cy*)h);
		return h;
	}

	internal unsafe static std.co._Node* axb(std.cy* h)
	{
		return *((std.co._Node**)h);
	}

	internal unsafe static std.cw* axc(std.cw* h, std.ci._Node* _Pnode, std.bw* _Plist)
	{
		*((std.ci._Node**)h)=_Pnode;
		return h;
	}

	internal unsafe static std.cx* axe(std.cx* h, std.cl._Node* _Pnode, std.cb* _Plist)
	{
		*((std.cl._Node**)h)=_Pnode;
		return h;
	}

	internal unsafe static std.cy* axg(std.cy* h, std.co._Node* _Pnode, std.cf* _Plist)
	{
		*((std.co._Node**)h)=_Pnode;
		return h;
	}

	/// <summary>
	/// Drains donor into h: it keeps taking donor's element 0 until donor's count reaches zero.
	/// This loop ends only if cgi shrinks donor on each call. The value at h+8 is read through a
	/// pointer each time, so every append lands at h's current end.
	/// </summary>
	internal unsafe static void axi(bi* h, bi* donor)
	{
		IdentDate* v;
		if(*((int*)((byte*)donor+8))>0)
		{
			int* count;
			count=(int*)((byte*)h+8);
			do
			{
				v=(IdentDate*)cgi((MObArray*)donor, 0);
				cgh((CObArray*)h, *count, (CObject*)v);
			} while(*((int*)((byte*)donor+8))>0);
		}
	}

	/// <summary>
	/// Returns h's element count from before the append, which is the index of the first appended
	/// element.
	/// </summary>
	internal unsafe static int axj(bi* h, bi* src)
	{
		int v;
		v=*((int*)((byte*)h+8));
		axn(h, src, false);
		return v;
	}

	/// <summary>
	/// When the int at offset 20 is nonzero, cge empties h; otherwise cgd removes every element,
	/// with -1 meaning all of them. Self-assignment is skipped so src is not cleared before it is
	/// copied.
	/// </summary>
	internal unsafe static void axk(bi* h, bi* src)
	{
		if(h!=src)
		{
			if(*((int*)((byte*)h+20))!=0)
			{
				cge((MObArray*)h);
			}
			else
			{
				cgd((CObArray*)h, 0, -1);
			}
			axn(h, src, false);
		}
	}

	/// <summary>
	/// Passes true to axn and then zeroes the int at offset 20. After this, a later clear of h goes
	/// through cgd rather than cge.
	/// </summary>
	internal unsafe static void axl(bi* h, bi* src)
	{
		if(h!=src)
		{
			cgd((CObArray*)h, 0, -1);
			axn(h, src, true);
			*((int*)((byte*)h+20))=(int)0;
		}
	}

	/// <summary>
	/// Assignment operator with the same clear-then-copy order as axk. It returns h so calls can be
	/// chained.
	/// </summary>
	internal unsafe static bi* axm(bi* h, bi* rhs)
	{
		if(h==rhs)
		{
			return h;
		}
		if(*((int*)((byte*)h+20))!=0)
		{
			cge((MObArray*)h);
		}
		else
		{
			cgd((CObArray*)h, 0, -1);
		}
		axn(h, rhs, false);
		return h;
	}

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

	internal unsafe static void axq(std.bt* _Alval, std.cq* _Pdest)
	{
		cgr((ATL.bh*)_Pdest);
	}

	internal unsafe static std.ch* axr(std.ch* h, std.bt* l)
	{
		return h;
	}

	internal unsafe static std.cs* axt(std.cs* _Val)
	{
		return _Val;
	}

	internal unsafe static void axu(std.bx* _Alval, std.cs* _Pdest)
	{
		cgr((ATL.bh*)_Pdest);
	}

	internal unsafe static std.ck* axv(std.ck* h, std.bx* l)
	{
		return h;
	}

	internal unsafe static std.cu* axx(std.cu* _Val)
	{
		return _Val;
	}

	internal unsafe static void axy(std.cc* _Alval, std.cu* _Pdest)
	{
		cgr((ATL.bh*)_Pdest);
	}

	internal unsafe static std.cn* axz(std.cn* h, std.cc* l)
	{
		return h;
	}

	internal unsafe static void ayb(std.bt* h, std.cq* _Ptr)
	{
		cgr((ATL.bh*)_Ptr);
	}

	internal unsafe static void ayc(std.bx* h, std.cs* _Ptr)
	{
		cgr((ATL.bh*)_Ptr);
	}

	internal unsafe static void ayd(std.cc* h, std.cu* _Ptr)
	{
		cgr((ATL.bh*)_Ptr);
	}

	internal unsafe static sbyte* aye(sbyte* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ayf(std.cq* _Ptr)
	{
		cgr((ATL.bh*)_Ptr);
	}

	internal unsafe static void ayg(std.cs* _Ptr)
	{
		cgr((ATL.bh*)_Ptr);
	}

	internal unsafe static void ayh(std.cu* _Ptr)
	{
		cgr((ATL.bh*)_Ptr);
	}

	/// <summary>
	/// Bit 0 of l decides whether h is deleted after its string is released.
	/// </summary>
	internal unsafe static void* ayi(std.cq* h, uint l)
	{
		cgr((ATL.bh*)h);
		if((l&1)!=0)
		{
			delete((void*)h);
		}
		return (void*)h;
	}

	internal unsafe static void* ayj(std.cs* h, uint l)
	{
		cgr((ATL.bh*)h);
		if((l&1)!=0)
		{
			delete((void*)h);
		}
		return (void*)h;
	}

	internal unsafe static void* ayk(std.cu* h, uint l)
	{
		cgr((ATL.bh*)h);
		if((l&1)!=0)
		{
			delete((void*)h);
		}
		return (void*)h;
	}

	internal unsafe static void ayl(std.cq* h)
	{
		cgr((ATL.bh*)h);
	}

	internal unsafe static void aym(std.cs* h)
	{
		cgr((ATL.bh*)h);
	}

	internal unsafe static void ayn(std.cu* h)
	{
		cgr((ATL.bh*)h);
	}

	internal unsafe static void ayo(std.cz* h)
	{
		cgr((ATL.bh*)h);
	}

	internal unsafe static void ayp(std.da* h)
	{
		cgr((ATL.bh*)h);
	}

	internal unsafe static void ayq(std.db* h)
	{
		cgr((ATL.bh*)h);
	}

	internal unsafe static void ayr(CObArray* h)
	{
		cgd(h, 0, -1);
	}

	internal unsafe static int ays(CObArray* h)
	{
		return *((int*)((byte*)h+8));
	}

	internal unsafe static CObject** ayt(CObArray* h, int nIndex)
	{
		if(nIndex>=0 && nIndex<*((int*)((byte*)h+8)))
		{
			return *((CObject***)((byte*)h+4))+nIndex;
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal unsafe static int ayu(CObArray* h, CObject* newElement)
	{
		int v;
		v=*((int*)((byte*)h+8));
		cgh(h, v, newElement);
		return v;
	}

	internal unsafe static CObject** ayw(CObArray* h, int nIndex)
	{
		if(nIndex>=0 && nIndex<*((int*)((byte*)h+8)))
		{
			return *((CObject***)((byte*)h+4))+nIndex;
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal unsafe static void ayz(CObject* h)
	{
	}

	internal unsafe static void aza(CObject* h, CDumpContext* dc)
	{
	}

	internal unsafe static void azc(MStringArray* h)
	{
		cgo((CStringArray*)h);
	}

	/// <summary>
	/// Stores selfDelete at offset 20. axk and axm check this value to decide whether clearing goes
	/// through cge or cgd.
	/// </summary>
	internal unsafe static void azd(MObArray* h, int selfDelete)
	{
		*((int*)((byte*)h+20))=selfDelete;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool aze(ATL.COleDateTime* h, ATL.COleDateTime* date)
	{
		int v;
		// Greater-or-equal: true when azf says greater, or when both statuses match and are either
		// status 0 within tolerance or status 2.
		if(azf(h, date))
		{
			return true;
		}
		v=*((int*)((byte*)h+8));
		if(v==*((int*)((byte*)date+8)))
		{
			if(v==0)
			{
				// Treats status-0 values as equal when they lie strictly within
				// 5.787037037037037E-06 of each other. That is the same tolerance azh uses.
				if(*((double*)h)+5.787037037037037E-06>*((double*)date) && *((double*)h)-5.787037037037037E-06<*((double*)date))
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
	internal unsafe static bool azf(ATL.COleDateTime* h, ATL.COleDateTime* date)
	{
		// Only orders two values when both have status 0. If either has any other status, the
		// result is false, so "greater" and "not greater" can both be false for the same pair.
		if(*((int*)((byte*)h+8))==0 && 0==*((int*)((byte*)date+8)))
		{
			double v;
			double dTimeLeft;
			double val;
			double temp;
			val=*((double*)h);
			// Applies the same linear mapping as azh to each side before comparing. Comparing the
			// raw doubles would misorder times of day on days before the zero serial.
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
			return temp>val;
		}
		return false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool azg(ATL.COleDateTime* h, ATL.COleDateTime* date)
	{
		int v;
		// Less-or-equal counterpart of aze, built on azi rather than azf, with the same tolerance
		// and the same status-2 rule.
		if(azi(h, date))
		{
			return true;
		}
		v=*((int*)((byte*)h+8));
		if(v==*((int*)((byte*)date+8)))
		{
			if(v==0)
			{
				if(*((double*)h)+5.787037037037037E-06>*((double*)date) && *((double*)h)-5.787037037037037E-06<*((double*)date))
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
	/// Maps an OLE date serial to a value that rises steadily with time. Serials below zero store
	/// the day backwards and the time of day forwards, so -1.25 becomes -1 - (-1.25 - -1) = -0.75,
	/// which sorts after -1.0 as it should. The -5.787037037037037E-06 threshold lets values within
	/// that margin below zero pass through unchanged.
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
