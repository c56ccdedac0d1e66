// Stand-in for the app store's sign-in service and its settings asset; it answers on a later frame.
using System;
using UnityEngine;
using UnityEngine.Store;

namespace AppStoresSupport
{
    public class AppStoreSettings : UnityEngine.Object
    {
        public string appId;

        public AppInfo getAppInfo() => new AppInfo { appId = appId };
    }
}

namespace UnityEngine.Store
{
    public class AppInfo
    {
        public string appId;
    }

    public class UserInfo
    {
        public string userId, channel;
    }

    public interface ILoginListener
    {
        void OnInitialized();
        void OnInitializeFailed(string message);
        void OnLogin(UserInfo userInfo);
        void OnLoginFailed(string message);
    }

    public static class StoreService
    {
        public static void Initialize(AppInfo appInfo, ILoginListener listener) => Engine.Later(() =>
        {
            if (string.IsNullOrEmpty(appInfo.appId)) listener.OnInitializeFailed("no app id");
            else listener.OnInitialized();
        });
        /// <summary>
        /// Login never fails here and gives a random id, while the real service can call
        /// OnLoginFailed.
        /// </summary>
        public static void Login(ILoginListener listener) =>
            Engine.Later(() => listener.OnLogin(new UserInfo { userId = Guid.NewGuid().ToString("N")[..8], channel = "store" }));
    }
}
