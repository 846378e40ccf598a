/*
 * Signs and encrypts outgoing gRPC handshake and method requests. SignRequest checks that each
 * required field is non-blank, then looks up the client secret by App and Key from the secret
 * service. It writes a signature, computed over the Base64 form of the message's protobuf bytes,
 * into the request's Signature field. CryptPayload replaces the Json field with its encrypted
 * form, using a key embedded in the assembly. The signer, secret service and crypter come in
 * through the constructor and are shared by both request kinds.
 */
using Google.Protobuf;
using BelviLix.AutoDesign.Common.Exceptions;
using BelviLix.AutoDesign.Common.Interfaces.Services.Auth;
using BelviLix.AutoDesign.GRPC;
using BelviLix.AutoDesign.GRPC.Interfaces;
using System;
using System.Reflection;
using System.Text;
using BelviLix.AutoDesign.GRPC.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Services;
using Google.Protobuf.Collections;
using BelviLix.AutoDesign.Common.Models;
using System.Security.Cryptography;
using BelviLix.AutoDesign.Common.Interfaces.Services.Cryptography;
using System.Security.Principal;

namespace BelviLix.AutoDesign.API.Internal.Services.RPC
{
    internal class RPCAuthService : IAuthService
    {
        /// <summary>
        /// When this is null, both SignRequest overloads skip field validation and signing
        /// entirely, clear Signature and return false.
        /// </summary>
        public ISigningService _signing;
        private IAsymmetricCryptographyService _crypter;

        /// <summary>
        /// No argument is checked here, so a null secret service only fails later, when a non-null
        /// signer reaches the secret lookup.
        /// </summary>
        public RPCAuthService(ISigningService signing, ISecretService secret, IAsymmetricCryptographyService crypter)
        {
            SecretService = secret;
            _signing = signing;
            _crypter = crypter;
        }

        public ISecretService SecretService { get; }

        /// <summary>
        /// Returns true only when a signer is set and a secret exists for the request's App and
        /// Key. Otherwise it clears Signature and returns false. A null request throws
        /// ArgumentNullException, and the first blank field, checked in the order below, throws
        /// ArgumentException with a parameter name such as "grpcHsRec.Nonce".
        /// </summary>
        public bool SignRequest(MADGRPCHandshakeRequest grpcHsRec)
        {
            if (grpcHsRec == null)
            {
                throw new System.ArgumentNullException(nameof(grpcHsRec));
            }

            if (_signing != null)
            {
                if (string.IsNullOrWhiteSpace(grpcHsRec.App))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcHsRec)}.{nameof(grpcHsRec.App)}");
                }

                if (string.IsNullOrWhiteSpace(grpcHsRec.Key))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcHsRec)}.{nameof(grpcHsRec.Key)}");
                }

                if (string.IsNullOrWhiteSpace(grpcHsRec.Version))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcHsRec)}.{nameof(grpcHsRec.Version)}");
                }

                if (string.IsNullOrWhiteSpace(grpcHsRec.Culture))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcHsRec)}.{nameof(grpcHsRec.Culture)}");
                }

                if (string.IsNullOrWhiteSpace(grpcHsRec.Title))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcHsRec)}.{nameof(grpcHsRec.Title)}");
                }

                if (string.IsNullOrWhiteSpace(grpcHsRec.Json))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcHsRec)}.{nameof(grpcHsRec.Json)}");
                }

                if (string.IsNullOrWhiteSpace(grpcHsRec.Timestamp))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcHsRec)}.{nameof(grpcHsRec.Timestamp)}");
                }

                if (string.IsNullOrWhiteSpace(grpcHsRec.Nonce))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcHsRec)}.{nameof(grpcHsRec.Nonce)}");
                }

                // A null secret is not an error here: control falls through to clearing the
                // signature and returning false.
                var clientSecret = SecretService.GetSecret(grpcHsRec.App, grpcHsRec.Key);

                if (clientSecret != null)
                {
                    // The signature covers the request exactly as it stands at this point,
                    // serialized to protobuf bytes and then Base64-encoded, so fields changed
                    // after this call are not covered.
                    var body = Convert.ToBase64String(grpcHsRec.ToByteArray());

                    grpcHsRec.Signature = _signing.Sign(body, clientSecret.Secret);

                    return true;
                }
            }

            // Clearing the field means an unsigned request never carries a signature left over
            // from an earlier call.
            grpcHsRec.Signature = String.Empty;

            return false;
        }

        /// <summary>
        /// Same contract as the handshake overload, but with a longer required list, including
        /// SessionGuid, Method and Token. The checks run in the order shown, so the first blank one
        /// in that order is the one reported.
        /// </summary>
        public bool SignRequest(MADGRPCRequest grpcRec)
        {
            if (grpcRec == null)
            {
                throw new System.ArgumentNullException(nameof(grpcRec));
            }

            if (_signing != null)
            {
                if (string.IsNullOrWhiteSpace(grpcRec.App))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.App)}");
                }

                if (string.IsNullOrWhiteSpace(grpcRec.Culture))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.Culture)}");
                }

                if (string.IsNullOrWhiteSpace(grpcRec.Key))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.Key)}");
                }

                if (string.IsNullOrWhiteSpace(grpcRec.SessionGuid))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.SessionGuid)}");
                }

                if (string.IsNullOrWhiteSpace(grpcRec.Method))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.Method)}");
                }

                if (string.IsNullOrWhiteSpace(grpcRec.Json))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.Json)}");
                }

                if (string.IsNullOrWhiteSpace(grpcRec.Timestamp))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.Timestamp)}");
                }

                if (string.IsNullOrWhiteSpace(grpcRec.Nonce))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.Nonce)}");
                }

                if (string.IsNullOrWhiteSpace(grpcRec.Token))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.Token)}");
                }

                if (string.IsNullOrWhiteSpace(grpcRec.Version))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.Version)}");
                }

                if (string.IsNullOrWhiteSpace(grpcRec.Title))
                {
                    throw new ArgumentException("Missing property value", $"{nameof(grpcRec)}.{nameof(grpcRec.Title)}");
                }

                var clientSecret = SecretService.GetSecret(grpcRec.App, grpcRec.Key);

                if (clientSecret != null)
                {
                    var body = Convert.ToBase64String(grpcRec.ToByteArray());

                    grpcRec.Signature = _signing.Sign(body, clientSecret.Secret);

                    return true;
                }
            }

            grpcRec.Signature = String.Empty;

            return false;
        }

        /// <summary>
        /// Initializes the crypter on every call, with a null first argument and the embedded key
        /// XML, then overwrites Json with the encrypted text. It always returns true, so failures
        /// surface only as exceptions.
        /// </summary>
        public bool CryptPayload(MADGRPCHandshakeRequest grpcHsRec)
        {
            _crypter.Initialize(null, GetPrivateKeyXML());
            grpcHsRec.Json = _crypter.Encrypt(grpcHsRec.Json);
            return true;
        }

        public bool CryptPayload(MADGRPCRequest grpcRec)
        {
            _crypter.Initialize(null, GetPrivateKeyXML());
            grpcRec.Json = _crypter.Encrypt(grpcRec.Json);
            return true;
        }

        /// <summary>
        /// Returns the embedded Base64 text only while the executing assembly's major version is 0.
        /// Any other major version throws ArgumentOutOfRangeException, which propagates out of
        /// CryptPayload.
        /// </summary>
        private string GetPrivateKeyBase64()
        {
            if (Assembly.GetExecutingAssembly().GetName().Version.Major == 0)
            {
                return "BASE64_RSA_KEY_XML_PLACEHOLDER";
            }

            throw new ArgumentOutOfRangeException("Public key hasn't been updated for this version.");
        }

        /// <summary>
        /// Decodes the Base64 text as UTF-8 to obtain the key XML, and returns null for an empty or
        /// null string.
        /// </summary>
        private string GetPrivateKeyXML()
        {
            var base64 = GetPrivateKeyBase64();

            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }

            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
