/*
 * Declares the same coroutine start and stop signatures that Unity's MonoBehaviour offers, plus
 * CoroutineDispose by method name or by Coroutine handle, and AllCoroutineDispose.
 */
using UnityEngine;
using System.Collections;

public interface ICoroutineDisposable {

    void CoroutineDispose(string methodName);
    void CoroutineDispose(Coroutine coroutine);
    void AllCoroutineDispose();

    Coroutine StartCoroutine(IEnumerator routine);
    Coroutine StartCoroutine(string methodName);
    Coroutine StartCoroutine(string methodName, object value);
    Coroutine StartCoroutine_Auto(IEnumerator routine);

    void StopAllCoroutines();
    void StopCoroutine(Coroutine routine);
    void StopCoroutine(IEnumerator routine);
    void StopCoroutine(string methodName);
}
