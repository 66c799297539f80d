namespace ClientExtensions.Helpers.RingBuffer
{
    using System.Threading;

    /// <summary>
    /// <para>Ring Buffer - это статическая реализация структуры данных FIFO (first in - first out),
    /// использующая определенный размер для буфера,
    /// как если бы это были краевые круговые буферы связанного списка.
    /// Кольцевой буфер - это циклическая реализация структуры данных FIFO.</para>
    /// <para>FIFO - это один входной конец и выходной конец.</para>
    /// <para>В отличие от стандартного кольцевого буфера, этот класс является потокобезопасным даже для множественных операций записи и чтения.</para>
    /// </summary>
    public class LockFreeRingBuffer<T> where T : class
    {
        /// <summary>
        /// head is the next slot to read and tail is the next slot to write. The buffer is empty
        /// when head == tail. It is full when advancing tail would reach head, so one slot stays
        /// unused: capacity 4 holds at most 3 items.
        /// </summary>
        private readonly T[] buffer;
        /// <summary>
        /// A slot's flag is 1 once a writer has stored its value and 0 after a reader has taken it.
        /// This separates claiming an index from publishing its value.
        /// </summary>
        private readonly int[] filled;
        private readonly int capacity;
        private int head;
        private int tail;

        /// <summary>
        /// <para>Инициализирует новый экземпляр со вместимостью.</para>
        /// <para><paramref name="capacity"><inheritdoc cref="capacity" path="/summary"/></paramref></para>
        /// </summary>
        /// <param name="capacity">Вместимость кольца.</param>
        public LockFreeRingBuffer(int capacity)
        {
            // Capacity 0 makes the modulo in TryWrite divide by zero. Capacity 1 is always full.
            this.capacity = capacity;
            buffer = new T[this.capacity];
            filled = new int[this.capacity];
            head = 0;
            tail = 0;
        }

        /// <summary>
        /// <para>Отмечает значение в атомарном соединении.</para>
        /// <para><paramref name="value"><inheritdoc cref="value" path="/summary"/></paramref></para>
        /// </summary>
        /// <param name="value"><b>Записываемый элемент.</b></param>
        /// <returns><b>True</b> - удалось записать; <b>False</b> - не удалось записать.</returns>
        public bool TryWrite(T value)
        {
            int currentTail;
            int newTail;

            while (true)
            {
                currentTail = tail;
                // Example: capacity 4 and tail 3 give newTail 0.
                newTail = (currentTail + 1) % capacity;
                if (newTail == Volatile.Read(ref head))
                {
                    return false;
                }

                // Only the thread whose compare-exchange succeeds owns currentTail. The others
                // loop and retry with the fresh tail.
                if (Interlocked.CompareExchange(ref tail, newTail, currentTail) == currentTail)
                {
                    var spinner = new SpinWait();
                    // Wait until the reader that previously held this slot has cleared its flag
                    // before overwriting.
                    while (Volatile.Read(ref filled[currentTail]) != 0)
                    {
                        spinner.SpinOnce();
                    }

                    buffer[currentTail] = value;
                    // The flag is set only after the value is stored, so a reader that sees 1 also
                    // sees the value.
                    Volatile.Write(ref filled[currentTail], 1);
                    return true;
                }
            }
        }

        /// <summary>
        /// <para>Пытается прочитать указанное значение.</para>
        /// <para><paramref name="value"><inheritdoc cref="value" path="/summary"/></paramref></para>
        /// </summary>
        /// <param name="value">Читаемое значение.</param>
        /// <returns><b>True</b> - удалось прочитать; <b>False</b> - не удалось прочитать.</returns>
        public bool TryRead(out T value)
        {
            int currentHead;
            T temp;

            while (true)
            {
                currentHead = head;
                if (currentHead == Volatile.Read(ref tail))
                {
                    value = default;
                    return false;
                }

                temp = buffer[currentHead];
                if (Interlocked.CompareExchange(ref head, (currentHead + 1) % capacity, currentHead) == currentHead)
                {
                    var spinner = new SpinWait();
                    // Wait until the writer that claimed this slot has published its value.
                    while (Volatile.Read(ref filled[currentHead]) == 0)
                    {
                        spinner.SpinOnce();
                    }

                    temp = buffer[currentHead];
                    // Clearing the flag releases the slot to the next writer that claims this
                    // index.
                    Volatile.Write(ref filled[currentHead], 0);
                    value = temp;
                    return true;
                }
            }
        }
    }
}
