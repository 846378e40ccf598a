/*
 * Signs handshake and method-call messages before they are sent; each overload returns a bool.
 */
using BelviLix.AutoDesign.GRPC.Models;

namespace BelviLix.AutoDesign.Common.Interfaces.Services.Auth
{
    internal interface IAuthService
    {
        bool SignRequest(MADGRPCHandshakeRequest grpcHsRec);

        bool SignRequest(MADGRPCRequest grpcRec);
    }
}
