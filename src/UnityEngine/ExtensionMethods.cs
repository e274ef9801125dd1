/*
 * Adds a delayed Invoke with one argument to any MonoBehaviour. A coroutine waits the given
 * seconds, skipping the wait when delay is zero or less. It then calls the named method through
 * SendMessage, passing options.
 */
using System.Collections;
using UnityEngine;

// Unity에서 제공되는 Invoke 함수는 커스텀 클래스에서는 사용이 불가능하여 확장 함수로 신규 구현

namespace UnityEngine
{
    public static class ExtensionMethods
    {
        public static void Invoke(this MonoBehaviour behaviour, string method, object options, float delay)
        {
            behaviour.StartCoroutine(_invoke(behaviour, method, delay, options));
        }

        static IEnumerator _invoke(this MonoBehaviour behaviour, string method, float delay, object options)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            behaviour.SendMessage(method, options);

            yield return null;
        }
    }
}
