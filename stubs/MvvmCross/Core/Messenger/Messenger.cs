// Replacement for MvvmCross 3's Messenger plugin (Cirrious.MvvmCross.Plugins.Messenger): a publish/subscribe hub.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    /// <summary>Handle of one subscription; disposing it unsubscribes.</summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _disposeMe;

        public MvxSubscriptionToken(Guid id, Action disposeMe)
        {
            Id = id;
            _disposeMe = disposeMe;
        }

        public Guid Id { get; private set; }

        public void Dispose()
        {
            _disposeMe();
        }
    }

    /// <summary>
    /// The subscribe methods here take only the delivery action, whereas MvvmCross's messenger
    /// subscribe methods also take a reference kind, weak by default, and an optional tag.
    /// </summary>
    public interface IMvxMessenger
    {
        /// <summary>Delivers on the publishing thread.</summary>
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;

        /// <summary>Delivers through the main-thread dispatcher (inline where none is registered).</summary>
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;

        /// <summary>Delivers on a thread-pool thread.</summary>
        MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;

        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;

        int CountSubscriptionsFor<TMessage>() where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private enum Delivery
        {
            Inline,
            MainThread,
            ThreadPool
        }

        private class Subscription
        {
            public Guid Id;
            public Delivery Delivery;
            public Action<object> Action;
        }

        /// <summary>
        /// Subscriptions are held by strong references until Remove runs, so a subscriber keeps
        /// getting messages even after its token is dropped, unlike MvvmCross, whose default weak
        /// subscription lapses once nothing holds its token.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<Guid, Subscription>> _subscriptions =
            new Dictionary<Type, Dictionary<Guid, Subscription>>();
        private readonly object _lock = new object();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            return Add(deliveryAction, Delivery.Inline);
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            return Add(deliveryAction, Delivery.MainThread);
        }

        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            return Add(deliveryAction, Delivery.ThreadPool);
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, Delivery delivery) where TMessage : MvxMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException("deliveryAction");

            var subscription = new Subscription
            {
                Id = Guid.NewGuid(),
                Delivery = delivery,
                Action = message => deliveryAction((TMessage)message)
            };
            lock (_lock)
            {
                Dictionary<Guid, Subscription> forType;
                if (!_subscriptions.TryGetValue(typeof(TMessage), out forType))
                {
                    forType = new Dictionary<Guid, Subscription>();
                    _subscriptions[typeof(TMessage)] = forType;
                }
                forType[subscription.Id] = subscription;
            }
            return new MvxSubscriptionToken(subscription.Id, () => Remove(typeof(TMessage), subscription.Id));
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
        {
            Remove(typeof(TMessage), subscriptionToken.Id);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_lock)
            {
                Dictionary<Guid, Subscription> forType;
                if (_subscriptions.TryGetValue(messageType, out forType))
                {
                    forType.Remove(id);
                    if (forType.Count == 0)
                        _subscriptions.Remove(messageType);
                }
            }
        }

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            return CountSubscriptionsFor<TMessage>() > 0;
        }

        public int CountSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            lock (_lock)
            {
                Dictionary<Guid, Subscription> forType;
                return _subscriptions.TryGetValue(typeof(TMessage), out forType) ? forType.Count : 0;
            }
        }

        /// <summary>Delivers message to the subscribers of its own type, each on the thread its subscription asked for.</summary>
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException("message");

            List<Subscription> targets;
            lock (_lock)
            {
                Dictionary<Guid, Subscription> forType;
                if (!_subscriptions.TryGetValue(message.GetType(), out forType))
                    return;
                targets = forType.Values.ToList();
            }

            foreach (var subscription in targets)
            {
                var action = subscription.Action;
                switch (subscription.Delivery)
                {
                    case Delivery.Inline:
                        action(message);
                        break;
                    case Delivery.MainThread:
                        MvxMainThreadDispatch.Run(() => action(message));
                        break;
                    case Delivery.ThreadPool:
                        Task.Run(() => action(message)).ContinueWith(
                            t => Mvx.TaggedError("MvxMessenger", "Subscriber of {0} threw: {1}", message.GetType().Name, t.Exception.GetBaseException()),
                            TaskContinuationOptions.OnlyOnFaulted);
                        break;
                }
            }
        }
    }

    /// <summary>The Messenger plugin's loader: EnsureLoaded registers one IMvxMessenger hub as a singleton.</summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (Mvx.CanResolve<IMvxMessenger>())
                return;
            Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
        }
    }
}
