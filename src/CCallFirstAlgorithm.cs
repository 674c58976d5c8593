/*
 * Declares the native entry point SOLVEZACalFirstT in SOLVEZACalFirstTDLL.dll (cdecl) and the two
 * sequential structs it takes by reference. A caller fills SOLVEZA_CAL_FIRST_SETPARAM with
 * SetDefault(delay, length, interval) and calls SetDefault on SOLVEZA_CAL_FIRST_GETPARAM so its
 * three inline arrays exist. The caller then passes a pointer to the sample data, and reads the
 * results back from the output struct.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace SOLVEZA
{
    public class CCallFirstAlgorithm
    {
        //主时刻首波算法的动态链接库文件名称
        public const string dllPath = "SOLVEZACalFirstTDLL.dll";

        //对参数结构体进行定义（输入参数和输出参数）
        public static int IXREMEX_MAX_TINUM = 10;

        //输入参数
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SOLVEZA_CAL_FIRST_SETPARAM
        {
            /// <summary>
            /// Field order and types define the memory layout the DLL reads, so reordering,
            /// inserting or retyping a field shifts every later offset.
            /// </summary>
            public int nFrequencyFREHz;   
            public float fDelayus;   
            public float fDtus;     
            public int nDataLen;    
            public float fPreTBinus;    
            public float fPreTEndus;     
            public int nSNR;
            public int nPerferFOrB;       
            public int nPreNP;    
            public float fPreInstNoise;     
            public int nZeroMode;

            //设置参数的缺省值
            public void SetDefault(float _delay,int _sampleLen,float _sampleInterval)
            {
                nFrequencyFREHz = 400;   
                // The argument order is delay, length, interval, while the fields are assigned
                // delay, interval, length, so callers must not pass the interval second.
                fDelayus = _delay;   
                fDtus = _sampleInterval;     
                nDataLen = _sampleLen;    
                // The remaining values are fixed constants that every call to SetDefault restores,
                // overwriting any earlier settings.
                fPreTBinus = 0;    
                fPreTEndus = 20480;    
                nSNR = 0;
                nPerferFOrB = 0;      
                nPreNP = 0;     
                fPreInstNoise = -1f;  
                nZeroMode = 3;      
            }
        } ; 

        //输出数据
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SOLVEZA_CAL_FIRST_GETPARAM
        {
            /// <summary>
            /// Like the input struct, the declaration order here must match the native layout, and
            /// the three arrays below are marshaled inline at 10 elements each.
            /// </summary>
            public int TINum;	
            /// <summary>
            /// SizeConst must stay equal to IXREMEX_MAX_TINUM, because SetDefault allocates the
            /// arrays with that length.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public int[] TI;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public float[] TA;	
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public int[] TAI;	
            public int ST;			
            /// <summary>
            /// S1R and DifS1R are raw float pointers, so reading them needs an unsafe context, and
            /// nothing in this class allocates or frees what they point to.
            /// </summary>
            public unsafe float* S1R;		
            public unsafe float* DifS1R;		
            public int nS1RDataLen;

            /// <summary>
            /// The arrays are allocated at IXREMEX_MAX_TINUM (10) entries, and the scalars and
            /// pointers are zeroed or nulled, before the struct is handed to the native call.
            /// </summary>
            public unsafe void SetDefault()
            {
                TINum = 0;
                TI = new int[IXREMEX_MAX_TINUM];
                TA = new float[IXREMEX_MAX_TINUM];
                TAI = new int[IXREMEX_MAX_TINUM];

                for (int k = 0; k < IXREMEX_MAX_TINUM; ++k)
                {
                    TI[k] = 0;
                    TA[k] = 0;
                    TAI[k] = 0;
                }

                ST = 0;
                nS1RDataLen = 0;
                S1R = null;
                DifS1R = null;
            }
        };

        //首波算法
        [DllImport(dllPath, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool SOLVEZACalFirstT(IntPtr pData, int nDataLen,ref SOLVEZA_CAL_FIRST_SETPARAM setParam, ref SOLVEZA_CAL_FIRST_GETPARAM getParam);
    }
}
