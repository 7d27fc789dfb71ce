/*
 * Provides the copy, cleanup and deleting-cleanup routines for several FieldDef-derived records,
 * plus element access, sizing, append, copy, removal and archive routines for the FieldDefs,
 * FieldDefPtrArray, DoubleArray, UIntArray and IntArray containers. Every container is read
 * through raw offsets: a data pointer at byte 4 and an element count at byte 8, and the numeric
 * arrays also keep an allocated capacity at byte 12. The typed wrappers forward to shared array
 * helpers such as cgh, cgg, cgs, ccl and ccn by casting self to a base array, so their layouts
 * must stay compatible with those views. Indexed accessors come in unchecked and checked forms,
 * and the checked ones throw through AfxThrowInvalidArgException for any index outside 0 to count
 * minus 1.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

internal partial class Module1 {

    /// <summary>
    /// Assignment for FieldBool: the whole job is done by cie on the FieldDef base view, and self
    /// is returned so assignments can chain.
    /// </summary>
    internal unsafe static FieldBool* bvq(FieldBool* self, FieldBool* other) {
        cie((FieldDef*)self, (FieldDef*)other);
        return self;
    }

    /// <summary>
    /// Cleanup through cid, then, when bit 0 of flags is set, the object itself is released with
    /// delete. The pointer is returned in both cases, so after a release callers must not
    /// dereference it. The same shape recurs for every Field type below.
    /// </summary>
    internal unsafe static void* bvr(FieldBool* self, uint flags) {
        cid((FieldDef*)self);
        if ((flags & 1) != 0) {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// Non-deleting cleanup: only cid on the FieldDef base runs, and the memory is not released.
    /// </summary>
    internal unsafe static void bvu(FieldCString* self) {
        cid((FieldDef*)self);
    }

    /// <summary>
    /// FieldCString assignment is the same base-only cie call as bvq.
    /// </summary>
    internal unsafe static FieldCString* bvv(FieldCString* self, FieldCString* other) {
        cie((FieldDef*)self, (FieldDef*)other);
        return self;
    }

    internal unsafe static void* bvw(FieldCString* self, uint flags) {
        cid((FieldDef*)self);
        if ((flags & 1) != 0) {
            delete(self);
        }
        return self;
    }

    internal unsafe static void bvz(FieldFormula* self) {
        cid((FieldDef*)self);
    }

    internal unsafe static FieldFormula* bwa(FieldFormula* self, FieldFormula* other) {
        cie((FieldDef*)self, (FieldDef*)other);
        return self;
    }

    internal unsafe static void* bwb(FieldFormula* self, uint flags) {
        cid((FieldDef*)self);
        if ((flags & 1) != 0) {
            delete(self);
        }
        return self;
    }

    internal unsafe static void bwe(FieldOleDate* self) {
        cid((FieldDef*)self);
    }

    internal unsafe static FieldOleDate* bwf(FieldOleDate* self, FieldOleDate* other) {
        cie((FieldDef*)self, (FieldDef*)other);
        return self;
    }

    internal unsafe static void* bwg(FieldOleDate* self, uint flags) {
        cid((FieldDef*)self);
        if ((flags & 1) != 0) {
            delete(self);
        }
        return self;
    }

    internal unsafe static void bwj(FieldBoolType* self) {
        cid((FieldDef*)self);
    }

    internal unsafe static FieldBoolType* bwk(FieldBoolType* self, FieldBoolType* other) {
        cie((FieldDef*)self, (FieldDef*)other);
        return self;
    }

    internal unsafe static void* bwl(FieldBoolType* self, uint flags) {
        cid((FieldDef*)self);
        if ((flags & 1) != 0) {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// FieldStructure, like FieldFormula, FieldOleDate and FieldBoolType above, adds nothing of its
    /// own to cleanup or assignment; all three forms reach only the FieldDef base.
    /// </summary>
    internal unsafe static void bwo(FieldStructure* self) {
        cid((FieldDef*)self);
    }

    internal unsafe static FieldStructure* bwp(FieldStructure* self, FieldStructure* other) {
        cie((FieldDef*)self, (FieldDef*)other);
        return self;
    }

    internal unsafe static void* bwq(FieldStructure* self, uint flags) {
        cid((FieldDef*)self);
        if ((flags & 1) != 0) {
            delete(self);
        }
        return self;
    }

    internal unsafe static void bwt(FieldEnumBmp* self) {
        cid((FieldDef*)self);
    }

    internal unsafe static FieldEnumBmp* bwu(FieldEnumBmp* self, FieldEnumBmp* other) {
        cie((FieldDef*)self, (FieldDef*)other);
        return self;
    }

    internal unsafe static void* bwv(FieldEnumBmp* self, uint flags) {
        cid((FieldDef*)self);
        if ((flags & 1) != 0) {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// Returns the negation of cit, marshalled as a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool bwz(FieldDefs* self, FieldDefs* rhs) {
        return (!cit(self, rhs));
    }

    /// <summary>
    /// Shifts one of two int positions in every FieldDef record by lModify.
    /// </summary>
    internal unsafe static void bxa(FieldDefs* self, int lModify) {
        int index = 0;
        // The guard before the do-while keeps an empty collection (count 0) from touching the data
        // pointer at all.
        if (index < *((int*)((byte*)self + 8))) {
            int offset = 0;
            do {
                FieldDef* def = (FieldDef*)(*((byte**)((byte*)self + 4)) + offset);
                // Each 0x70-byte record has int slots at 0x58 and 0x5c. A nonzero value at 0x5c
                // takes the shift; otherwise 0x58 does. With lModify 3, a record holding 10 at
                // 0x5c ends with 13 there and 0x58 unchanged, while a record holding 0 at 0x5c
                // keeps it and gains 3 at 0x58.
                int value = *((int*)((byte*)def + 0x5c));
                if (value != 0) {
                    *((int*)((byte*)def + 0x5c)) = value + lModify;
                }
                else {
                    *((int*)((byte*)def + 0x58)) = *((int*)((byte*)def + 0x58)) + lModify;
                }
                index += 1;
                // offset stays equal to index * 0x70, so each pass lands on the next record's
                // start.
                offset += 0x70;
            } while (index < *((int*)((byte*)self + 8)));
        }
    }

    /// <summary>
    /// Unchecked: the address is data + nIndex * 0x70 (index 2 gives byte 224) with no bounds test,
    /// so callers must pass 0 to count minus 1. cka below is identical.
    /// </summary>
    internal unsafe static FieldDef* bxc(FieldDefs* self, int nIndex) {
        return ((FieldDef*)(*((byte**)((byte*)self + 4)) + (nIndex * 0x70)));
    }

    internal unsafe static FieldDef* cka(FieldDefs* self, int nIndex) {
        return ((FieldDef*)(*((byte**)((byte*)self + 4)) + (nIndex * 0x70)));
    }

    /// <summary>
    /// Inserts by forwarding to ccl with self viewed as FieldDefArray, which relies on FieldDefs
    /// keeping that layout.
    /// </summary>
    internal unsafe static void bxd(FieldDefs* self, int nIndex, FieldDef* newElement, int nCount) {
        ccl((FieldDefArray*)self, nIndex, newElement, nCount);
    }

    internal unsafe static void bxe(FieldDefs* self) {
        ccn((FieldDefArray*)self);
    }

    /// <summary>
    /// Runs the same ccn teardown as bxe, then frees self when flags bit 0 is set, returning the
    /// pointer either way.
    /// </summary>
    internal unsafe static void* bxf(FieldDefs* self, uint flags) {
        ccn((FieldDefArray*)self);
        if ((flags & 1) != 0) {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// Same pattern as bwz: the negation of ciw as a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool bxi(FieldDefPtrs* self, FieldDefPtrs* rhs) {
        return (!ciw(self, rhs));
    }

    /// <summary>
    /// Both FieldDefPtrArray and FieldDefPtrs tear down through cgs on the MObArray view.
    /// </summary>
    internal unsafe static void bxj(FieldDefPtrArray* self) {
        cgs((MObArray*)self);
    }

    internal unsafe static void bxl(FieldDefPtrs* self) {
        cgs((MObArray*)self);
    }

    /// <summary>
    /// Assignment forwards to cct with both sides treated as FieldDefPtrArray, then returns self.
    /// </summary>
    internal unsafe static FieldDefPtrs* bxm(FieldDefPtrs* self, FieldDefPtrs* other) {
        cct((FieldDefPtrArray*)self, (FieldDefPtrArray*)other);
        return self;
    }

    internal unsafe static void* bxo(FieldDefPtrs* self, uint flags) {
        cgs((MObArray*)self);
        if ((flags & 1) != 0) {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// Forwards the insert to cgg, treating the SortParam as a CObject pointer, with nIndex and
    /// nCount passed through unchanged.
    /// </summary>
    internal unsafe static void bxw(SortParamArray* self, int nIndex, SortParam* newElement, int nCount) {
        cgg((CObArray*)self, nIndex, (CObject*)newElement, nCount);
    }

    /// <summary>
    /// Returns the address of a pointer slot rather than the FieldDef itself, so callers can
    /// overwrite the slot. Slots are 4 bytes apart, so index 3 is byte 12 of the buffer. An index
    /// below 0, or at or past the count at byte 8, throws; AfxThrowInvalidArgException does not
    /// return, so the trailing null never reaches a caller.
    /// </summary>
    internal unsafe static FieldDef** bxz(FieldDefPtrArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return ((FieldDef**)(*((byte**)((byte*)self + 4)) + (nIndex * 4)));
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Reads the element through cgi and casts the result back to FieldDef*.
    /// </summary>
    internal unsafe static FieldDef* byb(FieldDefPtrArray* self, int nIndex) {
        return ((FieldDef*)(cgi((MObArray*)self, nIndex)));
    }

    internal unsafe static void byc(FieldDefPtrArray* self, int nIndex, FieldDef* newElement) {
        cgh((CObArray*)self, nIndex, (CObject*)newElement);
    }

    /// <summary>
    /// Appends by handing cgh the current count as the index and returns that count. With 4
    /// elements, the new one goes to index 4 and 4 is returned.
    /// </summary>
    internal unsafe static int byd(FieldDefPtrArray* self, FieldDef* newElement) {
        int count = *((int*)((byte*)self + 8));
        cgh((CObArray*)self, count, (CObject*)newElement);
        return count;
    }

    /// <summary>
    /// bye has two overloads: this one passes an element and nCount at nIndex, and the next passes
    /// a whole array at nStartIndex. Both end in cgg.
    /// </summary>
    internal unsafe static void bye(FieldDefPtrArray* self, int nIndex, FieldDef* newElement, int nCount) {
        cgg((CObArray*)self, nIndex, (CObject*)newElement, nCount);
    }

    internal unsafe static void bye(FieldDefPtrArray* self, int nStartIndex, FieldDefPtrArray* pNewArray) {
        cgg((CObArray*)self, nStartIndex, (CObArray*)pNewArray);
    }

    /// <summary>
    /// The same checked slot lookup as bxz.
    /// </summary>
    internal unsafe static FieldDef** ckb(FieldDefPtrArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return ((FieldDef**)(*((byte**)((byte*)self + 4)) + (nIndex * 4)));
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Deleting teardown: cgs first, then delete when flags bit 0 is set.
    /// </summary>
    internal unsafe static void* byg(FieldDefPtrArray* self, uint flags) {
        cgs((MObArray*)self);
        if ((flags & 1) != 0) {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// DoubleArray keeps its element count at byte 8; byn and byo both return it directly.
    /// </summary>
    internal unsafe static int byn(DoubleArray* self) {
        return *((int*)((byte*)self + 8));
    }

    internal unsafe static int byo(DoubleArray* self) {
        return *((int*)((byte*)self + 8));
    }

    /// <summary>
    /// Returns 1 when the count is 0 and 0 otherwise, as an int rather than a bool.
    /// </summary>
    internal unsafe static int byp(DoubleArray* self) {
        return (*((int*)((byte*)self + 8)) == 0) ? 1 : 0;
    }

    /// <summary>
    /// Returns the highest valid index, count minus 1. An empty array gives -1, which callers must
    /// test before indexing.
    /// </summary>
    internal unsafe static int byq(DoubleArray* self) {
        return (*((int*)((byte*)self + 8)) - 1);
    }

    /// <summary>
    /// Shrinks the buffer so that capacity equals count, copying the live elements into an
    /// exact-size block.
    /// </summary>
    internal unsafe static void bys(DoubleArray* self) {
        int count = *((int*)((byte*)self + 8));
        // Nothing is done when the capacity at byte 12 already equals the count.
        if (count != *((int*)((byte*)self + 12))) {
            double* newData = null;
            // With count 0, no block is allocated and newData stays null, so the old buffer is
            // released and the data pointer becomes null.
            if (count != 0) {
                // count << 3 is count * 8 bytes. For example, 3 doubles in a capacity-8 buffer get
                // a 24-byte block.
                newData = (double*)(civ((uint)(count << 3)));
                uint byteCount = (uint)(*((int*)((byte*)self + 8)) * 8);
                void* oldData = *((void**)((byte*)self + 4));
                int result = memcpy_s(newData, byteCount, oldData, byteCount);
                // memcpy_s results of 0 and 80 are let through; 12 raises the memory exception,
                // and any other nonzero value raises the invalid-argument one.
                if ((result != 0) && (result != 80)) {
                    if (result == 12) {
                        AfxThrowMemoryException();
                    }
                    AfxThrowInvalidArgException();
                }
            }
            // The old block is freed through chd only after the copy succeeded. Then the new
            // pointer and the capacity (now equal to the count) are stored.
            chd(*((void**)((byte*)self + 4)));
            *((double**)((byte*)self + 4)) = newData;
            *((int*)((byte*)self + 12)) = *((int*)((byte*)self + 8));
        }
    }

    /// <summary>
    /// Empties the array through byr with 0 and -1, the same size routine bza and bzb use to grow.
    /// </summary>
    internal unsafe static void byt(DoubleArray* self) {
        byr(self, 0, -1);
    }

    /// <summary>
    /// Checked access returning the address of element nIndex. ckc, byw, ckd, bzc and ckf share
    /// this body, and out-of-range indexes throw.
    /// </summary>
    internal unsafe static double* byu(DoubleArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((double**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static double* ckc(DoubleArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((double**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static double* byw(DoubleArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((double**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static double* ckd(DoubleArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((double**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Raw buffer pointer with no check; it is null after bys has shrunk an empty array. cke is
    /// identical.
    /// </summary>
    internal unsafe static double* byx(DoubleArray* self) {
        return *((double**)((byte*)self + 4));
    }

    internal unsafe static double* cke(DoubleArray* self) {
        return *((double**)((byte*)self + 4));
    }

    /// <summary>
    /// Appends at index count through byy and returns that index.
    /// </summary>
    internal unsafe static int byz(DoubleArray* self, double* newElement) {
        int count = *((int*)((byte*)self + 8));
        byy(self, count, newElement);
        return count;
    }

    /// <summary>
    /// Appends all of src and returns the index of its first copied element. With 3 elements here
    /// and 2 in src, byr resizes to 5, src's two values land in slots 3 and 4, and 3 is returned.
    /// </summary>
    internal unsafe static int bza(DoubleArray* self, DoubleArray* src) {
        // Appending an array to itself is refused because remaining is read after the resize. It
        // would be the doubled count, and the loop would read past the original data.
        if (self == src) {
            AfxThrowInvalidArgException();
        }
        int oldSize = *((int*)((byte*)self + 8));
        byr(self, oldSize + *((int*)((byte*)src + 8)), -1);
        int remaining = *((int*)((byte*)src + 8));
        double* source = *((double**)((byte*)src + 4));
        double* dest = *((double**)((byte*)self + 4)) + oldSize;
        if (remaining != 0) {
            // A null buffer on either side, with elements still to copy, throws instead of being
            // dereferenced.
            if ((dest == null) || (source == null)) {
                AfxThrowInvalidArgException();
            }
            do {
                remaining -= 1;
                *dest = *source;
                dest += 1;
                source += 1;
            } while (remaining != 0);
        }
        return oldSize;
    }

    /// <summary>
    /// Makes self an element-wise copy of src, sized to src's count. Copying onto itself is a no-op
    /// here rather than an error.
    /// </summary>
    internal unsafe static void bzb(DoubleArray* self, DoubleArray* src) {
        if (self != src) {
            byr(self, *((int*)((byte*)src + 8)), -1);
            int remaining = *((int*)((byte*)src + 8));
            double* source = *((double**)((byte*)src + 4));
            double* dest = *((double**)((byte*)self + 4));
            if (remaining != 0) {
                if ((dest == null) || (source == null)) {
                    AfxThrowInvalidArgException();
                }
                do {
                    remaining -= 1;
                    *dest = *source;
                    dest += 1;
                    source += 1;
                } while (remaining != 0);
            }
        }
    }

    internal unsafe static double* bzc(DoubleArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((double**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static double* ckf(DoubleArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((double**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Removes nCount elements starting at nIndex by moving the tail down, then lowers the count;
    /// the capacity and buffer stay as they are.
    /// </summary>
    internal unsafe static void bze(DoubleArray* self, int nIndex, int nCount) {
        int end = nIndex + nCount;
        if ((nIndex >= 0) && (nCount >= 0)) {
            int size = *((int*)((byte*)self + 8));
            // The tests end >= nIndex and end >= nCount catch an int overflow in nIndex + nCount,
            // and end <= size keeps the range inside the array. Removing 2 at index 1 from 6
            // elements gives end 3, moves 3 elements (slots 3 to 5 into 1 to 3) and leaves count
            // 4.
            if (((end <= size) && (end >= nIndex)) && (end >= nCount)) {
                int moveCount = size - end;
                if (moveCount != 0) {
                    uint byteCount = (uint)(moveCount * 8);
                    byte* data = *((byte**)((byte*)self + 4));
                    // bpf gets the destination, its size, the source and the byte count. The
                    // regions overlap when fewer elements are removed than follow them.
                    bpf(data + (nIndex * 8), byteCount, data + (end * 8), byteCount);
                }
                *((int*)((byte*)self + 8)) = *((int*)((byte*)self + 8)) - nCount;
                return;
            }
        }
        AfxThrowInvalidArgException();
    }

    /// <summary>
    /// Archive exchange for the array, where bit 0 of the int at byte 0x18 of the archive selects
    /// the branch. When it is clear, the current count goes to cij; when it is set, a count comes
    /// from cii and the array is resized to it through byr. Either way, cdb then receives the
    /// buffer and the count, so the element block always follows its count.
    /// </summary>
    internal unsafe static void bzg(DoubleArray* self, CArchive* archive) {
        if (((*((int*)((byte*)archive + 0x18))) & 1) == 0) {
            cij(archive, (uint)(*((int*)((byte*)self + 8))));
        }
        else {
            uint count = cii(archive);
            byr(self, (int)count, -1);
        }
        cdb(archive, *((double**)((byte*)self + 4)), *((int*)((byte*)self + 8)));
    }

    /// <summary>
    /// UIntArray mirrors DoubleArray with 4-byte elements: data at byte 4, count at 8, capacity at
    /// 12.
    /// </summary>
    internal unsafe static int bzi(UIntArray* self) {
        return *((int*)((byte*)self + 8));
    }

    internal unsafe static int bzj(UIntArray* self) {
        return *((int*)((byte*)self + 8));
    }

    /// <summary>
    /// Returns 1 for an empty array and 0 otherwise; bzl below returns count minus 1, which is -1
    /// when empty.
    /// </summary>
    internal unsafe static int bzk(UIntArray* self) {
        return (*((int*)((byte*)self + 8)) == 0) ? 1 : 0;
    }

    internal unsafe static int bzl(UIntArray* self) {
        return (*((int*)((byte*)self + 8)) - 1);
    }

    /// <summary>
    /// Shrinks to fit as bys does, but with count &lt;&lt; 2 bytes. For example, 5 values in a
    /// capacity-16 buffer become a 20-byte block.
    /// </summary>
    internal unsafe static void bzn(UIntArray* self) {
        int count = *((int*)((byte*)self + 8));
        if (count != *((int*)((byte*)self + 12))) {
            uint* newData = null;
            if (count != 0) {
                newData = (uint*)(civ((uint)(count << 2)));
                uint byteCount = (uint)(*((int*)((byte*)self + 8)) * 4);
                void* oldData = *((void**)((byte*)self + 4));
                int result = memcpy_s(newData, byteCount, oldData, byteCount);
                if ((result != 0) && (result != 80)) {
                    if (result == 12) {
                        AfxThrowMemoryException();
                    }
                    AfxThrowInvalidArgException();
                }
            }
            chd(*((void**)((byte*)self + 4)));
            *((uint**)((byte*)self + 4)) = newData;
            *((int*)((byte*)self + 12)) = *((int*)((byte*)self + 8));
        }
    }

    /// <summary>
    /// Empties the array through bzm with 0 and -1.
    /// </summary>
    internal unsafe static void bzo(UIntArray* self) {
        bzm(self, 0, -1);
    }

    /// <summary>
    /// Checked element address with the same body as ckg, bzr, ckh, bzx and ckj.
    /// </summary>
    internal unsafe static uint* bzp(UIntArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((uint**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static uint* ckg(UIntArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((uint**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static uint* bzr(UIntArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((uint**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static uint* ckh(UIntArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((uint**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Raw data pointer with no check, which may be null for a shrunk empty array.
    /// </summary>
    internal unsafe static uint* bzs(UIntArray* self) {
        return *((uint**)((byte*)self + 4));
    }

    internal unsafe static uint* cki(UIntArray* self) {
        return *((uint**)((byte*)self + 4));
    }

    /// <summary>
    /// Appends at index count through bzt and returns that index.
    /// </summary>
    internal unsafe static int bzu(UIntArray* self, uint* newElement) {
        int count = *((int*)((byte*)self + 8));
        bzt(self, count, newElement);
        return count;
    }

    /// <summary>
    /// Appends src and returns the first new index. The self check guards against the same
    /// post-resize read of the doubled count as in bza.
    /// </summary>
    internal unsafe static int bzv(UIntArray* self, UIntArray* src) {
        if (self == src) {
            AfxThrowInvalidArgException();
        }
        int oldSize = *((int*)((byte*)self + 8));
        bzm(self, oldSize + *((int*)((byte*)src + 8)), -1);
        int remaining = *((int*)((byte*)src + 8));
        uint* source = *((uint**)((byte*)src + 4));
        uint* dest = *((uint**)((byte*)self + 4)) + oldSize;
        if (remaining != 0) {
            if ((dest == null) || (source == null)) {
                AfxThrowInvalidArgException();
            }
            do {
                remaining -= 1;
                *dest = *source;
                dest += 1;
                source += 1;
            } while (remaining != 0);
        }
        return oldSize;
    }

    /// <summary>
    /// Copies src into self at src's size through bzm; self-assignment does nothing.
    /// </summary>
    internal unsafe static void bzw(UIntArray* self, UIntArray* src) {
        if (self != src) {
            bzm(self, *((int*)((byte*)src + 8)), -1);
            int remaining = *((int*)((byte*)src + 8));
            uint* source = *((uint**)((byte*)src + 4));
            uint* dest = *((uint**)((byte*)self + 4));
            if (remaining != 0) {
                if ((dest == null) || (source == null)) {
                    AfxThrowInvalidArgException();
                }
                do {
                    remaining -= 1;
                    *dest = *source;
                    dest += 1;
                    source += 1;
                } while (remaining != 0);
            }
        }
    }

    internal unsafe static uint* bzx(UIntArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((uint**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static uint* ckj(UIntArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((uint**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// The same removal as bze with 4-byte strides: removing 1 at index 0 from 3 elements moves 2
    /// values (8 bytes) down and leaves count 2.
    /// </summary>
    internal unsafe static void bzz(UIntArray* self, int nIndex, int nCount) {
        int end = nIndex + nCount;
        if ((nIndex >= 0) && (nCount >= 0)) {
            int size = *((int*)((byte*)self + 8));
            if (((end <= size) && (end >= nIndex)) && (end >= nCount)) {
                int moveCount = size - end;
                if (moveCount != 0) {
                    uint byteCount = (uint)(moveCount * 4);
                    byte* data = *((byte**)((byte*)self + 4));
                    bpf(data + (nIndex * 4), byteCount, data + (end * 4), byteCount);
                }
                *((int*)((byte*)self + 8)) = *((int*)((byte*)self + 8)) - nCount;
                return;
            }
        }
        AfxThrowInvalidArgException();
    }

    /// <summary>
    /// The same archive flow as bzg, with cdd handling the uint block.
    /// </summary>
    internal unsafe static void cab(UIntArray* self, CArchive* archive) {
        if (((*((int*)((byte*)archive + 0x18))) & 1) == 0) {
            cij(archive, (uint)(*((int*)((byte*)self + 8))));
        }
        else {
            uint count = cii(archive);
            bzm(self, (int)count, -1);
        }
        cdd(archive, *((uint**)((byte*)self + 4)), *((int*)((byte*)self + 8)));
    }

    /// <summary>
    /// IntArray repeats the layout once more for int elements.
    /// </summary>
    internal unsafe static int cad(IntArray* self) {
        return *((int*)((byte*)self + 8));
    }

    internal unsafe static int cae(IntArray* self) {
        return *((int*)((byte*)self + 8));
    }

    internal unsafe static int caf(IntArray* self) {
        return (*((int*)((byte*)self + 8)) == 0) ? 1 : 0;
    }

    internal unsafe static int cag(IntArray* self) {
        return (*((int*)((byte*)self + 8)) - 1);
    }

    /// <summary>
    /// Shrinks to fit as bzn does, freeing the old block through chd after the checked copy.
    /// </summary>
    internal unsafe static void cai(IntArray* self) {
        int count = *((int*)((byte*)self + 8));
        if (count != *((int*)((byte*)self + 12))) {
            int* newData = null;
            if (count != 0) {
                newData = (int*)(civ((uint)(count << 2)));
                uint byteCount = (uint)(*((int*)((byte*)self + 8)) * 4);
                void* oldData = *((void**)((byte*)self + 4));
                int result = memcpy_s(newData, byteCount, oldData, byteCount);
                if ((result != 0) && (result != 80)) {
                    if (result == 12) {
                        AfxThrowMemoryException();
                    }
                    AfxThrowInvalidArgException();
                }
            }
            chd(*((void**)((byte*)self + 4)));
            *((int**)((byte*)self + 4)) = newData;
            *((int*)((byte*)self + 12)) = *((int*)((byte*)self + 8));
        }
    }

    /// <summary>
    /// Empties the array through cah with 0 and -1.
    /// </summary>
    internal unsafe static void caj(IntArray* self) {
        cah(self, 0, -1);
    }

    /// <summary>
    /// Checked element address, shared with ckk, cam and ckl.
    /// </summary>
    internal unsafe static int* cak(IntArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((int**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static int* ckk(IntArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((int**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static int* cam(IntArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((int**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static int* ckl(IntArray* self, int nIndex) {
        if ((nIndex >= 0) && (nIndex < *((int*)((byte*)self + 8)))) {
            return *((int**)((byte*)self + 4)) + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Raw data pointer, the same as ckm.
    /// </summary>
    internal unsafe static int* can(IntArray* self) {
        return *((int**)((byte*)self + 4));
    }

    internal unsafe static int* ckm(IntArray* self) {
        return *((int**)((byte*)self + 4));
    }

    /// <summary>
    /// Appends through cao at index count and returns that index.
    /// </summary>
    internal unsafe static int cap(IntArray* self, int* newElement) {
        int count = *((int*)((byte*)self + 8));
        cao(self, count, newElement);
        return count;
    }

    /// <summary>
    /// Appends src after the existing elements and returns the old size, rejecting self for the
    /// reason given at bza.
    /// </summary>
    internal unsafe static int caq(IntArray* self, IntArray* src) {
        if (self == src) {
            AfxThrowInvalidArgException();
        }
        int oldSize = *((int*)((byte*)self + 8));
        cah(self, oldSize + *((int*)((byte*)src + 8)), -1);
        int remaining = *((int*)((byte*)src + 8));
        int* source = *((int**)((byte*)src + 4));
        int* dest = *((int**)((byte*)self + 4)) + oldSize;
        if (remaining != 0) {
            if ((dest == null) || (source == null)) {
                AfxThrowInvalidArgException();
            }
            do {
                remaining -= 1;
                *dest = *source;
                dest += 1;
                source += 1;
            } while (remaining != 0);
        }
        return oldSize;
    }

    /// <summary>
    /// Element-wise copy of src after resizing through cah, skipped when src is self.
    /// </summary>
    internal unsafe static void car(IntArray* self, IntArray* src) {
        if (self != src) {
            cah(self, *((int*)((byte*)src + 8)), -1);
            int remaining = *((int*)((byte*)src + 8));
            int* source = *((int**)((byte*)src + 4));
            int* dest = *((int**)((byte*)self + 4));
            if (remaining != 0) {
                if ((dest == null) || (source == null)) {
                    AfxThrowInvalidArgException();
                }
                do {
                    remaining -= 1;
                    *dest = *source;
                    dest += 1;
                    source += 1;
                } while (remaining != 0);
            }
        }
    }

}
