/*
 * Stand-in for the app store's purchase service (namespace Stores): no store is reached and every
 * purchase answers unpaid. Only code in tests/ may hand the game a store that answers paid.
 */
using System;
using UnityEngine;

namespace Stores
{
    public class Store
    {
        public static Store Instance = new Store();

        public virtual void Purchase(string productId, Action<bool> onResult)
        {
            Debug.Log("store: purchase of " + productId + " answered unpaid");
            onResult(false);
        }
    }
}
