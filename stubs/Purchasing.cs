// Stand-in for Unity IAP (UnityEngine.Purchasing): only the namespace that UIManager names; the
// scripts hold no purchase code, so "RemoveAds" and "Subscription" stay unpaid.
namespace UnityEngine.Purchasing { }
