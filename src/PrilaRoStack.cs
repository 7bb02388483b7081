/*
 * Wraps the non-generic System.Collections.Stack. The parser pushes boxed int label ids and line
 * numbers, and casts them back when reading Top.
 */
using System;
using System.Collections;

namespace BrasaTor
{

    public class PrilaRoStack
    {
        protected Stack stack;
        public Stack Stack
        {
            get

            {
                return stack;
            }

        }


        public PrilaRoStack()
        {
            stack = new Stack();
        }

        public PrilaRoStack(PrilaRoStack s)
        {
            stack = new Stack(s.Stack);
        }

        public void Push(Object item)
        {
            stack.Push(item);
        }

        public void Pop()
        {
            stack.Pop();
        }

        /// <summary>
        /// Peeks without removing; on an empty stack, Stack.Peek throws InvalidOperationException.
        /// </summary>
        public Object Top()
        {
            return stack.Peek();
        }

        /// <summary>
        /// Replaces the top item in place, so the stack must not be empty.
        /// </summary>
        public void Top(Object replacement)
        {
            stack.Pop();
            stack.Push(replacement);
        }


        public bool Empty()
        {
            if (stack.Count==0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public int Size()
        {
            return stack.Count;
        }

        public void Clear()
        {
            stack.Clear();
        }
    }
}
