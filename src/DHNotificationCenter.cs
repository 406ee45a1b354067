/*
 * Name-keyed publish/subscribe hub reached through a lazily created single instance. AddObserver
 * appends a script and callback to the list for a name, RemoveObserver drops that script's entries
 * for the name, and PostNotification calls each callback registered under the name with the given
 * object. Callbacks run only while their MonoBehaviour still compares non-null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DungeonDLL
{
    public class DHNotificationCenter
    {
        private static DHNotificationCenter _instance;
        private Dictionary<string, List<Observer>> notifications = new Dictionary<string, List<Observer>>();
        public static DHNotificationCenter instance { get { if (_instance == null) { _instance = new DHNotificationCenter(); } return _instance; } }
        private DHNotificationCenter()
        {
        }
        protected class Observer
        {
            private MonoBehaviour m_Observer;
            private NTCFunction m_Function;

            public Observer(MonoBehaviour observer, NTCFunction function, string name)
            {
                m_Observer = observer;
                m_Function = function;
            }

            public bool IsFor(MonoBehaviour observer)
            {
                return m_Observer == observer;
            }

            public void Execute(object obj)
            {
                // Unity's overloaded equality makes a destroyed MonoBehaviour equal null, so
                // callbacks of destroyed scripts are skipped rather than run.
                if (m_Observer != null)
                {
                    m_Function(obj);
                }
            }
        }

        public delegate void NTCFunction(object obj);

        public void AddObserver(MonoBehaviour observerScript, NTCFunction function, string name)
        {
            Observer observer = new Observer(observerScript, function, name);
            List<Observer> observers;
            if (notifications.ContainsKey(name))
            {
                observers = notifications[name];
                // Duplicates are not checked: registering the same script and callback twice makes
                // it fire twice per post.
                observers.Add(observer);
            }
            else
            {
                observers = new List<Observer>();
                observers.Add(observer);
                notifications.Add(name, observers);
            }
        }

        public void RemoveObserver(MonoBehaviour observerScript, string name)
        {
            if (notifications.ContainsKey(name))
            {
                List<Observer> observers = notifications[name];

                // Removes every entry for this script under the name, duplicates included; the
                // list stays in the map even when emptied.
                observers.RemoveAll(observer => observer != null && observer.IsFor(observerScript));
            }
        }

        public void PostNotification(string notification, object obj)
        {
            // Posting a name nobody registered does nothing.
            if (notifications.ContainsKey(notification))
            {
                List<Observer> observers = notifications[notification];

                // Iterates a copy so callbacks may add or remove observers during dispatch without
                // breaking the enumeration.
                foreach (Observer observer in observers.ToArray())
                {
                    if (observer != null)
                        observer.Execute(obj);
                }
            }
        }

        public void ClearAll()
        {

            foreach (string s in notifications.Keys)
            {
                List<Observer> os = notifications[s];
                if (os != null)
                {
                    os.Clear();
                }
            }
            notifications.Clear();
        }
    }
}
