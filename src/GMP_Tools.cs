/*
 * Helpers that turn device byte buffers into UTF-8 text, map numeric device return codes to
 * Turkish messages, and write a pairing and echo summary into the main window's log.
 * GetStringFromBytes decodes the whole buffer through SetEncoding and then cuts it at the first
 * zero byte, so zero-padded fixed-size fields come back as plain strings. The classes share no
 * state.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace GmpSampleSim
{
    public static class GMP_Tools
    {
        /// <summary>
        /// The whole buffer as text, trailing zero bytes included.
        /// </summary>
        public static string SetEncoding(byte[] data)
        {
            // A null buffer gives an empty string. Any other buffer, even an empty one, is decoded
            // in full.
            return data == null ? "" : SetEncoding(data, 0, data.Length);
        }

        public static string SetEncoding(byte[] data, int index, int count)
        {
            return Encoding.UTF8.GetString(data, index, count);
        }

        /// <summary>
        /// The text up to the first zero byte.
        /// </summary>
        public static string GetStringFromBytes(byte[] data)
        {
            // Bytes 'A','B',0,0 decode to "AB\0\0", and the split keeps "AB". A buffer with no
            // zero byte comes back whole.
            return SetEncoding(data).Split('\0')[0];
        }
    }

    public static class ErrorClass
    {
        /// <summary>
        /// The message for a return code of the device library.
        /// </summary>
        public static string DisplayErrorMessage(uint errorCode)
        {
            // Any code not listed here, zero excepted, gets the same generic message.
            switch (errorCode)
            {
                case 0x0000: return "İşlem Başarılı";
                case 0x0801: return "Geçersiz işlem numarası";
                case 0x0802: return "Geçersiz parametre";
                case 0x0803: return "Kayıt bulunamadı";
                case 0x0804: return "İşlem sırası hatalı";
                case 0x0805: return "Ödeme tamamlanmadı";
                case 0x0806: return "Eşleşme yapılmamış";
                case 0x0813: return "Fiş limiti aşıldı";
                case 0x081D: return "Cihaz meşgul";
                case 0x081E: return "Fiş başlığı zaten basıldı";
                case 0x0820: return "Tamamlanmamış işlem var";
                case 0x0825: return "Ödeme iptal edildi";
                case 0x0826: return "Banka ödemesi başarısız";
                case 0x0830: return "Şifre hatalı";
                case 0xF00B: return "İşlem yapılmadı";
                default: return "Hata";
            }
        }
    }

    public static class ParserClass
    {
        /// <summary>
        /// Writes the paired ECR's identity and status into the log of the open main window.
        /// </summary>
        public static void DisplayEcrStatus(ST_GMP_PAIR_RESP pairingResp, ST_ECHO echo)
        {
            // When several GMPForm windows are open, the first in OpenForms order is used. When
            // none is open, nothing is logged.
            GMPForm form = Application.OpenForms.OfType<GMPForm>().FirstOrDefault();
            if (form == null)
                return;
            form.AddToLog(String.Format("ÖKC : {0} {1} {2}", pairingResp.szEcrBrand, pairingResp.szEcrModel, pairingResp.szEcrSerialNumber));
            // Day 5, month 3, hour 9 and minute 7 print as 05.03 and 09:07. The year prints
            // unpadded.
            form.AddToLog(String.Format("KASİYER : {0}  {1:00}.{2:00}.{3} {4:00}:{5:00}", echo.activeCashier,
                echo.date.day, echo.date.month, echo.date.year, echo.time.hour, echo.time.minute));
        }
    }
}
