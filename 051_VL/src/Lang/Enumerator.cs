/*
 * Walks an exception tree depth-first with an explicit stack, yielding each exception wrapped in a
 * Node that records how far below the starting exception it lies, with 0 for the start. An
 * AggregateException contributes every one of its inner exceptions, while any other exception
 * contributes only its InnerException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang
{
    public static class Enumerator
    {
        public static IEnumerable<Node<Exception>> GetInnerExceptions(this Exception exception, bool includeCurrent = true)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }
            var exceptionStack = new Stack<Node<Exception>>();

            var depth = 0;
            exceptionStack.Push(new Node<Exception>(exception, depth));

            while (exceptionStack.Any())
            {
                var current = exceptionStack.Pop();
                // With includeCurrent false, the depth-0 node is not yielded, but its inner
                // exceptions are still walked.
                if (includeCurrent || current.Depth > 0)
                {
                    yield return current;
                }

                if (current.Value is AggregateException aggregateException)
                {
                    // All inner exceptions are pushed before any is popped, so siblings come out
                    // last to first: inner exceptions [A, B] yield B and its subtree, then A and
                    // its subtree.
                    foreach (var innerException in aggregateException.InnerExceptions)
                    {
                        exceptionStack.Push(new Node<Exception>(innerException, current.Depth + 1));
                    }
                }
                else if (current.Value.InnerException != null)
                {
                    exceptionStack.Push(new Node<Exception>(current.Value.InnerException, current.Depth + 1));
                }
            }
        }
    }

    public class Node<T>
    {
        public Node(T value, int depth)
        {
            Value = value;
            Depth = depth;
        }

        public T Value { get; }

        public int Depth { get; }

        public static implicit operator T(Node<T> node)
        {
            return node.Value;
        }
    }
}
