/*
 * Waits on each given coroutine in turn, so the loop ends only after every one has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FENTEDOR.Extensions {
    public static class Extensions {
        public static IEnumerator WaitForAll(params Coroutine[] coroutines) {
            for (int i = 0; i < coroutines.Length; i++) {
                yield return coroutines[i];
            }
        }
    }
}
