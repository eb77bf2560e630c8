/*
 * Declares a numbered set of device function identifiers and a one-field tax rate type that
 * marshals as a 2-byte unsigned value.
 */
using System;
using System.Runtime.InteropServices;

namespace GmpSampleSim
{
    /// <summary>
    /// Members are consecutive integers from 1 to 36, not powers of two, and the enum has no Flags
    /// attribute. Each value therefore names one function rather than a bit to combine; for example
    /// 1 | 2 gives 3, which equals the X_RAPOR value.
    /// </summary>
    enum FunctionFlags
    {
        GMP_EXT_DEVICE_FUNC_BIT_PARAM_YUKLE = 1,
        GMP_EXT_DEVICE_FUNC_BIT_Z_RAPOR = 2,
        GMP_EXT_DEVICE_FUNC_BIT_X_RAPOR = 3,
        GMP_EXT_DEVICE_FUNC_BIT_MALI_RAPOR = 4,
        GMP_EXT_DEVICE_FUNC_BIT_EKU_RAPOR = 5,
        GMP_EXT_DEVICE_FUNC_BIT_MALI_KUMULATIF = 6,
        GMP_EXT_DEVICE_FUNC_BIT_Z_RAPOR_GONDER = 7,
        GMP_EXT_DEVICE_FUNC_BIT_KASIYER_SEC = 8,
        GMP_EXT_DEVICE_FUNC_BIT_KASIYER_LOGOUT = 9,
        GMP_EXT_DEVICE_FUNC_BIT_AVANS = 10,
        GMP_EXT_DEVICE_FUNC_BIT_ODEME = 11,
        GMP_EXT_DEVICE_FUNC_BIT_CEKMECE_ACMA = 12,
        GMP_EXT_DEVICE_FUNC_READ_CARD = 13,
        GMP_EXT_DEVICE_FUNC_GET_CARD_PUAN = 14,
        GMP_EXT_DEVICE_FUNC_BIT_BANKA_GUN_SONU = 15,
        GMP_EXT_DEVICE_FUNC_BIT_BANKA_PARAM_YUKLE = 16,
        GMP_EXT_DEVICE_FUNC_BANKA_IADE = 17,
        GMP_EXT_DEVICE_FUNC_GET_UNIQUE_ID_LIST = 18,
        GMP_EXT_DEVICE_FUNC_EKU_RAPOR_SON_FIS_KOPYA = 19,
        GMP_EXT_DEVICE_FUNC_EKU_RAPOR_SON_KOPYA = 20,
        GMP_EXT_DEVICE_FUNC_EKU_RAPOR_IKI_Z_ARASI = 21,
        GMP_EXT_DEVICE_FUNC_EKU_RAPOR_IKI_TARIH_ARASI = 22,
        GMP_EXT_DEVICE_FUNC_EKU_RAPOR_FISTEN_FISE = 23,
        GMP_EXT_DEVICE_FUNC_EKU_RAPOR_Z_KOPYA = 24,
        GMP_EXT_DEVICE_FUNC_EKU_RAPOR_DETAIL = 25,
        GMP_EXT_DEVICE_FUNC_EKU_RAPOR_SUMMARY = 26,
        GMP_EXT_DEVICE_FUNC_CHANGE_RECEIPT_HEADER = 27,
        GMP_EXT_DEVICE_FUNC_BANKA_IPTAL = 28,
        GMP_EXT_DEVICE_FUNC_KASIYER_TANIMLA = 29,
        GMP_EXT_DEVICE_FUNC_TRANS_INQUERY = 30,
        GMP_EXT_DEVICE_FUNC_TRANS_STATUS = 31,
        GMP_EXT_DEVICE_FUNC_CREATE_UNIQUE_ID = 32,
        GMP_EXT_DEVICE_FUNC_LOAD_BACKGROUND_TO_FRONT = 33,
        GMP_EXT_DEVICE_FUNC_LOYALTY_IDENTIFICATION = 34,
        GMP_EXT_DEVICE_FUNC_GET_INVOICE_INFO = 35,
        GMP_EXT_DEVICE_FUNC_PAYMENT_VAS_IPTAL = 36
    }

    [Serializable]
    public struct ST_TAX_RATE
    {
        /// <summary>
        /// Marshals as exactly two unsigned bytes. Out-of-range values cannot be stored: in an
        /// unchecked context, casting 65536 to UInt16 yields 0.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 taxRate; ///< between 0 - 65535
    }
}
