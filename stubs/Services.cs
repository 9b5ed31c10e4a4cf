// Stand-ins for the outside services the game calls: Unity Ads (UnityEngine.Advertisements),
// Unity IAP (UnityEngine.Purchasing) and Google Play Games (GooglePlayGames, .BasicApi). No ad,
// store or sign-in service is reached: ads are always ready, the store answers every purchase
// unpaid, and the Play Games sign-in is a local player with a leaderboard kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() { return true; }

        public static void Show() { Debug.Log("ad shown"); }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined, DuplicateTransaction }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        public readonly string id, storeSpecificId;

        public ProductDefinition(string id, ProductType type)
        {
            this.id = storeSpecificId = id;
        }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public bool availableToPurchase = true;

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.FirstOrDefault(product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store { listener = listener, products = builder.products };
            // OnInitialized is called at once, inside Initialize, whereas Unity IAP reports it
            // later, after reaching the store.
            listener.OnInitialized(store, store);
        }

        // No payment is ever taken: each purchase is declined on the next frame.
        class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                Engine.Later(null, 0f, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    // A local player that signs in at once; each board keeps its best score.
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        readonly Dictionary<string, long> boards = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance { get; private set; }

        public bool authenticated { get; private set; }

        public ILocalUser localUser { get { return this; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// The silent flag is ignored and sign-in always succeeds at once.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated) boards[board] = Math.Max(score, boards.TryGetValue(board, out long best) ? best : 0);
            callback(authenticated);
        }

        public void ShowLeaderboardUI()
        {
            foreach (KeyValuePair<string, long> board in boards) Debug.Log("leaderboard " + board.Key + ": " + board.Value);
        }

        public void SignOut()
        {
            authenticated = false;
        }
    }
}
