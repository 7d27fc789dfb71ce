// The native types of the module. The managed half only points at them and reaches their fields
// by byte offset, so each is declared here as an empty struct.
internal struct IdentDatePtrArray { }
internal struct CArchive { }
internal struct CDumpContext { }
internal struct CEmpowerAnalyticsUtil { }
/// <summary>
/// MObArray, FieldDefPtrArray and IdentDatePtrArray are passed to the CObArray functions by cast,
/// so each must keep its layout of data pointer, count, capacity and grow-by.
/// </summary>
internal struct CObArray { }
internal struct CObject { }
internal struct CProjectAnalytics { }
internal struct CProjectAnalyticsRow { }
/// <summary>
/// cgn empties an MStringArray by passing it to cgo as a CStringArray, so the two must share one
/// layout.
/// </summary>
internal struct CStringArray { }
internal struct CSystemAnalytics { }
internal struct CSystemAnalyticsRow { }
internal struct CUserAnalytics { }
internal struct CUserAnalyticsRow { }
internal struct FieldBool { }
internal struct FieldBoolType { }
internal struct FieldCString { }
/// <summary>
/// C# gives an empty struct a size of one byte, so arithmetic on a FieldDef* would step one byte at
/// a time; the callers step through byte* by 0x70 instead.
/// </summary>
internal struct FieldDef { }
internal struct FieldDefPtrs { }
internal struct FieldDefs { }
internal struct FieldEnumBmp { }
internal struct FieldFormula { }
internal struct FieldOleDate { }
internal struct FieldStructure { }
internal struct IdentDate { }
internal struct IdentDates { }
internal struct DoubleArray { }
internal struct UIntArray { }
internal struct IntArray { }
internal struct SortParamArray { }
internal struct FieldDefArray { }
internal struct FieldDefPtrArray { }
internal struct MObArray { }
internal struct MStringArray { }
internal struct OCIEnv { }
internal struct OCIError { }
internal struct OCISvcCtx { }
internal struct OraDate { }
internal struct Password { }
internal struct SortParam { }
internal struct SqlConnection { }
internal struct SqlCursor { }

namespace std
{
	internal struct _Container_base12 { }
	internal struct _Exception_ptr { }
	internal struct _Iterator_base0 { }
	internal struct _Iterator_base12 { }
	internal struct af { }
	internal struct ag { }
	internal struct ah { }
	internal struct aj { }
	internal struct bf { }
	internal struct bj { }
	internal struct bk { }
	internal struct bl { }
	internal struct bq { }
	internal struct br { }
	internal struct bs { }
	internal struct bt { }
	internal struct bw { }
	internal struct bx { }
	internal struct cb { }
	internal struct cc { }
	internal struct cf { }
	internal struct cg { }
	internal struct ch { }
	/// <summary>
	/// Nodes of ci, cl and co come from axs, axw and aya as raw 24-byte blocks with no field set,
	/// so every link, value and flag must be written before use.
	/// </summary>
	internal struct ci { internal struct _Node { } }
	internal struct cj { }
	internal struct ck { }
	internal struct cl { internal struct _Node { } }
	internal struct cm { }
	internal struct cn { }
	internal struct co { internal struct _Node { } }
	internal struct cq { }
	internal struct cr { }
	internal struct cs { }
	internal struct ct { }
	internal struct cu { }
	internal struct cv { }
	/// <summary>
	/// axd, axf and axh clear the first pointer slot of cw, cx and cy, which is all they set.
	/// </summary>
	internal struct cw { }
	internal struct cx { }
	internal struct cy { }
	internal struct cz { }
	internal struct da { }
	internal struct db { }
}

namespace ATL
{
	internal struct COleDateTime { }
	/// <summary>
	/// CStringT is read through the CSimpleStringT functions (cgq calls chc on it), so both must
	/// keep the character pointer in their first slot.
	/// </summary>
	internal struct CStringT { }
	internal struct CSimpleStringT { }
}
