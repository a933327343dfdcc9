// Stand-in for the in-app billing service (namespace InApp), which can't be had here. It answers
// every purchase unpaid; only a test's own call to PayNextPurchase makes the next one paid.
using System;
using System.Collections.Generic;

namespace InApp
{
    public static class InAppStore
    {
        /// <summary>Product ids asked for, in order.</summary>
        public static readonly List<string> requestedProducts = new List<string>();
        static bool payNext;

        /// <summary>For tests only: the next purchase is answered paid.</summary>
        public static void PayNextPurchase() { payNext = true; }

        /// <summary>Asks to buy a product; onFinished is told at once whether it was paid.</summary>
        public static void Purchase(string productId, Action<bool> onFinished)
        {
            requestedProducts.Add(productId);
            bool paid = payNext;
            payNext = false;
            onFinished(paid);
        }
    }
}
