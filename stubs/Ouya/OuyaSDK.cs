// Stand-in for the OUYA SDK's store and billing service: it owns nothing, so the game stays unpaid; answers come on a later frame, as from a server.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class OuyaSDK
{
    public class Purchasable
    {
        public string productId;
    }

    public class Product
    {
        public string identifier;
    }

    public class Receipt
    {
        public string identifier;
    }

    public interface IRequestPurchaseListener
    {
        void RequestPurchaseOnSuccess(Product product);
        void RequestPurchaseOnFailure(int errorCode, string errorMessage);
        void RequestPurchaseOnCancel();
    }

    public interface IRequestReceiptsListener
    {
        void RequestReceiptsOnSuccess(List<Receipt> receipts);
        void RequestReceiptsOnFailure(int errorCode, string errorMessage);
        void RequestReceiptsOnCancel();
    }

    // The receipts the store holds for this console. Only tests fill it; the game never does.
    public static List<Receipt> ownedReceipts = new List<Receipt>();
    // Set only by a test's own call (payNextPurchase): the next purchase request is paid, once.
    static bool paysNext;

    static IRequestReceiptsListener receiptsListener;
    static IRequestPurchaseListener purchaseListener;
    static List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();
    static GameObject answerer;

    public static void registerRequestReceiptsListener(IRequestReceiptsListener listener) { receiptsListener = listener; }
    public static void registerRequestPurchaseListener(IRequestPurchaseListener listener) { purchaseListener = listener; }

    public static void requestReceipts()
    {
        List<Receipt> receipts = new List<Receipt>(ownedReceipts);
        answer(delegate { if (receiptsListener != null) receiptsListener.RequestReceiptsOnSuccess(receipts); });
    }

    // Nobody pays here: the store dialog is closed unpaid, unless a test paid for this one request.
    public static void requestPurchase(Purchasable purchasable)
    {
        if (paysNext)
        {
            paysNext = false;
            Receipt receipt = new Receipt();
            receipt.identifier = purchasable.productId;
            ownedReceipts.Add(receipt);
            Product product = new Product();
            product.identifier = purchasable.productId;
            answer(delegate { if (purchaseListener != null) purchaseListener.RequestPurchaseOnSuccess(product); });
            return;
        }
        answer(delegate { if (purchaseListener != null) purchaseListener.RequestPurchaseOnCancel(); });
    }

    // For tests only: the player pays at the next purchase request.
    public static void payNextPurchase() { paysNext = true; }

    static void answer(Action a)
    {
        if (answerer == null)
        {
            answerer = new GameObject("OuyaSDK");
            UnityEngine.Object.DontDestroyOnLoad(answerer);
            answerer.AddComponent<Answerer>();
            answers.Clear();
        }
        answers.Add(new KeyValuePair<int, Action>(Time.frameCount, a));
    }

    // Hidden component that delivers the store's answers in the Update of a later frame than the request's.
    public class Answerer : MonoBehaviour
    {
        void Update()
        {
            List<KeyValuePair<int, Action>> due = answers.FindAll(delegate (KeyValuePair<int, Action> a) { return a.Key < Time.frameCount; });
            answers.RemoveAll(delegate (KeyValuePair<int, Action> a) { return a.Key < Time.frameCount; });
            foreach (KeyValuePair<int, Action> a in due) a.Value();
        }
    }
}

namespace tv.ouya.console.api
{
    public static class OuyaController
    {
        // The console's pointer: there is none to show or hide here.
        public static void showCursor(bool visible) { }
    }
}
