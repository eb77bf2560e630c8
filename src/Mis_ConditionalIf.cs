using System;


namespace GmpSampleSim
{
    /// <summary>
    /// Describes one conditional step: compare the value named by id against ui64TestValue using
    /// eTestFormule, then jump to one of two line numbers.
    /// </summary>
    public struct ST_CONDITIONAL_IF
    {
        public EConditionIds id;                //Test Id
        public EConditionTest eTestFormule;     //Test Kuralı
        public ulong ui64TestValue;             //Test Değeri
        /// <summary>
        /// Jump targets are UInt16, so a target line must lie in 0 to 65535.
        /// </summary>
        public UInt16 IfTrue_GOTO;              //Test sağlanıyorsa hangi satıra gidilsin
        public UInt16 IfFalse_GOTO;             //Test sağlanmıyorsa hangi satıra gidilsin
    }
}
