/*
 * Chooses the object that handles dialog requests, using the dialog technology given as an
 * argument or the static default. None and Forms are served from the DI container. Wpf, Console
 * and any other value throw.
 */
using System;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Dialogs;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Services.Internal;

namespace BelviLix.AutoDesign.Common.Factories.Internal
{
    internal static class DialogRequestHandlerFactory
    {
        /// <summary>
        /// Settable process-wide default used by the parameterless Create; until assigned it holds
        /// default(DialogTechType).
        /// </summary>
        public static DialogTechType DefaultDialogTechUsed { get; set; }

        private static IDIContainer Container => DIContainer.Instance;

        public static IDialogRequestHandlerProvider Create()
        {
            return Create(DefaultDialogTechUsed);
        }

        public static IDialogRequestHandlerProvider Create(DialogTechType type)
        {
            switch (type)
            {
                case DialogTechType.None:
                    // DoNothingService is resolved as a concrete type and returned as
                    // IDialogRequestHandlerProvider, so it must implement that interface.
                    return Container.Resolve<DoNothingService>();
                case DialogTechType.Forms:
                    return Container.Resolve<IFormsDialogProvider>();
                case DialogTechType.Wpf:
                // Both technologies share one throw, and the message names the requested member by
                // its enum name.
                case DialogTechType.Console:
                    throw new NotImplementedException(
                        $"{nameof(DialogRequestHandlerFactory)}.{nameof(Create)}() is missing implementation for '{type.ToString("G")}'.");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
