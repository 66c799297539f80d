using System;
using System.Diagnostics;
using System.IO;
using log4net.Config;

namespace Extensions.Logger
{
    /// <summary>
    /// Stores a type and a process number and prefixes each message with "(pid) "; the log4net
    /// logger is looked up again on every call.
    /// </summary>
    sealed class InternalLog : ILogger
    {
        public InternalLog(Type type_of_object)
        {
            this.type_of_object = type_of_object;
            // Captured once per logger, so every message from this instance carries the same
            // process number, e.g. "(4120) started".
            id_process = Process.GetCurrentProcess().Id;
        }

        public void Debug(string message)
        {
            log4net.LogManager.GetLogger(type_of_object).Debug(string.Format("({0}) {1}", id_process, message));
        }
        public void Info(string message)
        {
            log4net.LogManager.GetLogger(type_of_object).Info(string.Format("({0}) {1}", id_process, message));
        }
        public void Warn(string message)
        {
            log4net.LogManager.GetLogger(type_of_object).Warn(string.Format("({0}) {1}", id_process, message));
        }
        public void Error(string message)
        {
            log4net.LogManager.GetLogger(type_of_object).Error(string.Format("({0}) {1}", id_process, message));
        }
        public void Error(Exception exception)
        {
            // Uses the exception's message as the text and passes the exception itself so log4net
            // can also write its details; a null exception throws here.
            log4net.LogManager.GetLogger(type_of_object).Error(string.Format("({0}) {1}", id_process, exception.Message), exception);
        }
        public void Error(string message, Exception exception)
        {
            log4net.LogManager.GetLogger(type_of_object).Error(string.Format("({0}) {1}", id_process, message), exception);
        }
        public void Fatal(string message)
        {
            log4net.LogManager.GetLogger(type_of_object).Fatal(string.Format("({0}) {1}", id_process, message));
        }
        public void Fatal(string message, Exception exception)
        {
            log4net.LogManager.GetLogger(type_of_object).Fatal(string.Format("({0}) {1}", id_process, message), exception);
        }

        /// <summary>
        /// Both fields are readonly, so an instance never changes which logger or process number it
        /// uses.
        /// </summary>
        private readonly Type type_of_object;
        private readonly int id_process;

    };

    /// <summary>
    /// Позволяет настроить работу фреймворка log4net.
    /// </summary>
    public sealed class Log
    {
        /// <summary>
        /// Реализация основного класса, обеспечивающая синглетон.
        /// </summary>
        private static readonly Lazy<Log> instance = new Lazy<Log>(() => new Log());

        private bool is_init;

        /// <summary>
        /// Конструктор.
        /// </summary>
        private Log() { }

        /// <summary>
        /// Возвращает ссылку на экземпляр класса.
        /// </summary>
        public static Log Instance { get { return instance.Value; } }

        /// <summary>
        /// Метод, инициализирующий работу библиотеки log4net.
        /// </summary>
        /// <param name="config_path">Относительный путь до файла конфигурации библиотеки log4net.</param>
        public void InitLogger(string config_path)
        {
            var log4net_config = new FileInfo(config_path);
            XmlConfigurator.Configure(log4net_config);
            // Set only after Configure returns, so the For and ForMethod asserts still fire if
            // configuration throws.
            is_init = true;
        }

        /// <summary>
        /// Позволяет получить объект, обеспечивающий логирование конкретного объекта.
        /// </summary>
        /// <param name="logged_object">Ссылка на объект.</param>
        /// <returns>Объект, обеспечивающий логирование.</returns>
        public ILogger For(object logged_object)
        {
            // The assert only fires in Debug builds; in Release an uninitialized log4net does not
            // stop this call.
            Debug.Assert(is_init, "Перед использованием логирования вызовите инициализатор InitLogger");
            // The logger is keyed by the runtime type, so a derived instance logs under the
            // derived class name.
            if (logged_object != null)
                return For(logged_object.GetType());
            else
                throw new ArgumentNullException("logged_object");
        }

        /// <summary>
        /// Позволяет получить объект, обеспечивающий логирование 
        /// какого-либо метода текущего класса.
        /// </summary>
        /// <returns>Объект, обеспечивающий логирование метода.</returns>
        public ILogger ForMethod()
        {
            Debug.Assert(is_init, "Перед использованием логирования вызовите инициализатор InitLogger");
            // Получаем объект, содержащий информацию о методе. Индекс 1 означает, 
            // что мы будем использовать одного родителя, т.е. метод, вызвавший данный метод.
            var methodFrame = new StackFrame(1, true);
            // Тип вызывающего класса.
            var type = methodFrame.GetMethod().DeclaringType;
            // Resolves the caller's declaring type, so the logger is named after the class whose
            // method called ForMethod; a null type here ends in ArgumentNullException from
            // For(Type).
            return For(type);
        }

        /// <summary>
        /// Позволяет получить объект, обеспечивающий логирование конкретного типа.
        /// </summary>
        /// <param name="object_type">Тип объекта.</param>
        /// <returns>Объект, обеспечивающий логирование.</returns>
        public ILogger For(Type object_type)
        {
            Debug.Assert(is_init, "Перед использованием логирования вызовите инициализатор InitLogger");
            // Rejecting null here also covers calls coming through For(object) and ForMethod.
            if (object_type != null)
                return new InternalLog(object_type);
            else
                throw new ArgumentNullException("object_type");
        }
    }
}
