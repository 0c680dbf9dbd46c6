// Stands in for the app store's in-app billing (Prime31 StoreKit): it knows no prices and answers
// every purchase "not paid" (printing it, as the device's store shows its alert) and every restore
// "nothing to restore".
// TestPays is set ONLY by a test's own code: no setting, file, environment variable, date or
// command-line switch sets it. While it is true, purchases are paid and restores return them.
using System;
using System.Collections.Generic;

namespace Services
{
    public static class StoreService
    {
        public static bool TestPays;

        /// <summary>Price text by product id: the store knows none.</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        private static readonly List<string> paid = new List<string>();

        /// <summary>Answers at once whether the product was paid.</summary>
        public static void Purchase(string productId, Action<bool> answer)
        {
            if (TestPays) paid.Add(productId);
            else Console.WriteLine("Store: transaction failed, " + productId + " not paid");
            answer(TestPays);
        }

        /// <summary>Answers at once with the product ids bought before (paid ones only).</summary>
        public static void Restore(Action<List<string>> answer)
        {
            answer(TestPays ? new List<string>(paid) : new List<string>());
        }
    }
}
