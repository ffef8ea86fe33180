/*
 * Creates signature objects for a delivery and manages their stored files, all keyed by a delivery
 * number string. GetFileName's flag picks the signature file name or the other file name for that
 * number. GetImageAsByteArray returns the stored image as bytes.
 */
using Vallalor.Babel.BO;
using System.Globalization;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Printing.ESign
{
	public interface IESignFactory
	{
		IESign GetESign(IBabelSessionService sessionService, string name, Delivery delivery, CultureInfo cultureInfo);
        bool DeleteSignature(string deliveryNumber);
        string GetFileName(string deliveryNumber, bool isSignature);

        IESignature GetESignature(string deliveryNumber);
        bool ESignatureExists(string deliveryNumber);

        string ActualFolder { get; }
    
        byte[] GetImageAsByteArray(string deliveryNumber, bool isReplenishmentDelivery);
        void BackupImages();
        string GetESignPath();
        void SetNewDeliveryNumber(string deliveryNumber);
    }
}
