/*
 * Null-checked invoke helpers for plain, NetEventArgs and generic EventHandler delegates; nothing
 * runs when there is no subscriber. Because the event's delegate is passed in as an argument, a
 * concurrent unsubscribe cannot null it between the check and the call.
 */
using System;
namespace WelriRia.NetHelper {
    public class EventHelper {
        //EventHandler : 返回值为空, 接收两个参数的委托类型
        public static void RaiseNetEvent(EventHandler<NetEventArgs> handler, object sender, NetEventArgs e) {
            if (handler != null) {
                handler.Invoke(sender, e);
            }
        }

        public static void RaiseNetEvent(EventHandler handler, object sender, EventArgs e) {
            if (handler != null) {
                handler.Invoke(sender, e);
            }
        }

        public static void RaiseNetEvent<T>(EventHandler<T> handler, object sender, T e) where T : EventArgs {
            if (handler != null) {
                handler.Invoke(sender, e);
            }
        }
    }
}
