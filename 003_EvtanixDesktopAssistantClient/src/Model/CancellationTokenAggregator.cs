/*
 * Hands out cancellation tokens from fresh sources and cancels every source still alive in one
 * call. Only weak references are kept, so a source nobody else references can be collected and is
 * then skipped; both operations share one lock.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;

namespace Evtanix.DesktopAssistant.Client.Model
{
    public class CancellationTokenAggregator
    {
        List<WeakReference<CancellationTokenSource>> _tokenSources = new List<WeakReference<CancellationTokenSource>>();
        private readonly object _lock = new object();

        public CancellationToken CreateToken()
        {
            var cancellationToken = new CancellationTokenSource();
            lock (_lock)
            {
                _tokenSources.Add(new WeakReference<CancellationTokenSource>(cancellationToken));

            };
            return cancellationToken.Token;
        }

        public void CancelAll()
        {
            lock (_lock)
            {
                foreach (var tokenSource in _tokenSources
                    .Select(x => { x.TryGetTarget(out var tokenSource); return tokenSource; })
                    .Where(x => x != null))
                {
                    tokenSource.Cancel();
                }
                Cleanup();
            }
        }

        private void Cleanup()
        {
            // Called only after cancelling, so it empties the list of all live and collected
            // entries; between CancelAll calls the list only grows.
            _tokenSources.RemoveAll(x => { x.TryGetTarget(out var tokenSource); return tokenSource is null || tokenSource.IsCancellationRequested; });
        }
    }
}
