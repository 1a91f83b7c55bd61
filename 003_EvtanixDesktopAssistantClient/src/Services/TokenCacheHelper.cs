/*
 * Stores an MSAL token cache in InstanceData.AuthenticationToken, encrypted with Windows DPAPI for
 * the current user. Bind hooks two callbacks. Before each cache access, the stored bytes are
 * decrypted and loaded. After an access that changed the cache, it is serialized, encrypted and
 * stored back. Both callbacks lock on the InstanceData instance, so loading and storing do not
 * interleave.
 */
using Microsoft.Identity.Client;

using Evtanix.DesktopAssistant.Bond;

using System;
using System.Security.Cryptography;

namespace Evtanix.DesktopAssistant.Client.Services;

// https://learn.microsoft.com/en-us/azure/active-directory/develop/msal-net-token-cache-serialization
public class TokenCacheHelper
{    
    private static readonly object _lock = new();
    private readonly InstanceData _instanceData;

    static NLog.Logger AnotarLogger { get; } = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.TokenCacheHelper");
    
    public TokenCacheHelper(InstanceData InstanceData)
    {
        this._instanceData = InstanceData;
    }
    
    public void BeforeAccessNotification(TokenCacheNotificationArgs args)
    {
        lock (_instanceData)
        {
            try
            {
                // An empty stored token passes null, which loads an empty cache. The false
                // argument keeps existing entries rather than clearing them first.
                args.TokenCache.DeserializeMsalV3(_instanceData.AuthenticationToken.Count > 0 ? 
                    ProtectedData.Unprotect(_instanceData.AuthenticationToken.ToArray(), null!, DataProtectionScope.CurrentUser) : 
                    null, false);
            }
            catch (CryptographicException exception)
            {
                // On a decryption failure the exception is only logged and the in-memory cache
                // stays as it was.
                AnotarLogger.WarnException("failed to decrypt token cache" + "", exception);
            }
        }
    }
    
    public void AfterAccessNotification(TokenCacheNotificationArgs args)
    {
        if (args.HasStateChanged)
        {
            lock (_instanceData)
            {
                // The stored token is replaced by a new segment over the freshly encrypted bytes.
                _instanceData.AuthenticationToken = new ArraySegment<byte>(ProtectedData.Protect(args.TokenCache.SerializeMsalV3(), null!, DataProtectionScope.CurrentUser));
            }
        }
    }

    /// <summary>
    /// Must be called on a cache before it is used, or nothing is loaded or persisted.
    /// </summary>
    internal void Bind(ITokenCache tokenCache)
    {
        tokenCache.SetBeforeAccess(BeforeAccessNotification);
        tokenCache.SetAfterAccess(AfterAccessNotification);
    }
}
