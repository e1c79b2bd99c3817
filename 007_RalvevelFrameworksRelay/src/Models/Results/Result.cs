/*
 * Base class for the result of a test operation. It holds localized description texts and a result
 * state, and derives IsValid and a localized state text from that state. Subclasses change the
 * state only through SetState, which replaces the state text with a given text or with one chosen
 * from the state. UpdateLocalization refreshes every text the result holds. When no state has been
 * set, the state text is created lazily on first read.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    /// <summary>Класс представляет результат операции тестирования.</summary>
    public abstract class Result : NotificationBaseStructure, ILocalizable
    {
        /// <summary>Описание операции тестирования.</summary>
        private readonly LocalStringData _Description;

        /// <summary>Расширенное описание операции тестирования.</summary>
        private readonly LocalStringData _DescriptionExtended;

        /// <summary>Состояние операции тестирования.</summary>
        private LocalStringData _State;

        /// <summary>Конструктор класса.</summary>
        public Result()
            : this(null, null)
        {
        }

        /// <summary>Состояние результата.</summary>
        private ResultState _ResultState = ResultState.Empty;

        /// <summary>Конструктор класса.</summary>
        /// <param name="description">
        /// Описание выполненной операции тестирования.
        /// </param>
        /// <param name="descriptionExtended">
        /// Расширенное описание результата.
        /// </param>
        public Result(LocalString description, LocalString descriptionExtended = null)
        {
            // A LocalStringData is created even when an argument is null, so Description and
            // DescriptionExtended are never null.
            _Description = new LocalStringData(description);
            _DescriptionExtended = new LocalStringData(descriptionExtended);
        }

        /// <summary>Описание выполненной операции тестирования.</summary>
        public LocalStringData Description
        {
            get { return _Description; }
        }

        /// <summary>Расширенное описание результата.</summary>
        public LocalStringData DescriptionExtended
        {
            get { return _DescriptionExtended; }
        }

        /// <summary>Состояние результата.</summary>
        public ResultState ResultState
        {
            get { return _ResultState; }
        }

        /// <summary>Состояние операции тестирования.</summary>
        public LocalStringData State
        {
            get
            {
                // The lazily created "not performed" text matches the Empty state a new result
                // starts in.
                if (_State == null)
                {
                    _State = new LocalStringData(ResultLocalization.Empty());
                }

                return _State;
            }
        }

        /// <summary>Признак корректности результата выполнения операции.</summary>
        public bool? IsValid
        {
            get
            {
                // Empty maps to null, meaning not yet decided. Every state other than OK and
                // Empty, including NotOK, counts as invalid.
                switch (_ResultState)
                {
                    case ResultState.OK: return true;
                    case ResultState.Empty: return null;
                    default: return false;
                }
            }
        }

        /// <summary>Метод обновляет локализацию.</summary>
        public virtual void UpdateLocalization()
        {
            _Description.UpdateLocalization();
            _DescriptionExtended.UpdateLocalization();

            // The state text may not exist yet if neither State nor SetState has run.
            if (_State != null)
            {
                _State.UpdateLocalization();
            }
        }

        /// <summary>Метод устанавливает состояние результата выполнения операции тестирования.</summary>
        /// <param name="resultState">Данные о состояние выполнения операции.</param>
        protected void SetState(ResultState resultState, LocalString stateString = null)
        {
            // This method raises no change notification itself, either for the state or for its
            // text.
            _ResultState = resultState;

            LocalString state;

            // A caller-supplied text overrides the default for the state. For example, NotOK with
            // ContactClosed shows "contact closed" in place of "not ok".
            if (stateString != null)
            {
                state = stateString;
            }
            else
            {
                switch (resultState)
                {
                    case ResultState.OK: state = ResultLocalization.OK(); break;
                    case ResultState.NotOK: state = ResultLocalization.NotOK(); break;
                    case ResultState.Empty: state = ResultLocalization.Empty(); break;
                    // Any state other than OK, NotOK and Empty gets the error text.
                    default: state = ResultLocalization.Error(); break;
                }
            }

            // A new text object replaces the old one rather than updating it, so code still
            // holding the previous State object keeps the old text.
            _State = new LocalStringData(state);
        }
    }
}
