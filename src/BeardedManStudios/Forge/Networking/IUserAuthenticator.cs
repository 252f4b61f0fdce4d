/*
 * Authentication handshake between server and client, carried in BMSByte challenges and responses.
 * Each step reports its outcome through the callbacks passed in rather than a return value, such
 * as issuing or skipping a challenge, or authenticating or rejecting.
 */
using System;
using System.Security.Cryptography;

namespace BeardedManStudios.Forge.Networking
{
	public interface IUserAuthenticator
	{
		void IssueChallenge(NetWorker networker, NetworkingPlayer player, Action<NetworkingPlayer, BMSByte> issueChallengeAction, Action<NetworkingPlayer> skipAuthAction);
		void AcceptChallenge(NetWorker networker, BMSByte challenge, Action<BMSByte> authServerAction, Action rejectServerAction);
		void VerifyResponse(NetWorker networker, NetworkingPlayer player, BMSByte response, Action<NetworkingPlayer> authUserAction, Action<NetworkingPlayer> rejectUserAction);
	}
}
