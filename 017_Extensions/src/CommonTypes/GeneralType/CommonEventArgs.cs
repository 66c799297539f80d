/*
 * Generic event arguments that carry one or two typed values. Both values have setters, so an
 * event handler can replace them and the code that raised the event can read the result
 * afterwards.
 */
using System;

namespace Extensions.CommonTypes.GeneralType
{
    public sealed class CommonEventArgs<T> : EventArgs
    {
        private T obj;

        public CommonEventArgs(T obj)
        {
            this.obj = obj;
        }

        public T UserObject
        {
            get { return this.obj; }
            set { this.obj = value; }
        }
    }

    /// <summary>
    /// Same as the one-value form, with a second value of its own type.
    /// </summary>
    public sealed class CommonEventArgs<T,T2> : EventArgs
        {
            private T obj;
            private T2 obj2;

            public CommonEventArgs(T obj, T2 obj2)
            {
                this.obj = obj;
                this.obj2 = obj2;
            }

            public T2 UserObject2
            {
                get { return this.obj2; }
                set { this.obj2 = value; }
            }

            public T UserObject
            {
                get { return this.obj; }
                set { this.obj = value; }
            }
        }
}
