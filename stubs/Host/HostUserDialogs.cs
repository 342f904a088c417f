/*
 * Stand-in for Acr.UserDialogs on the device: the open alert or confirm is shown as text by the
 * Host's screen and answered by a typed number; a loading dialog shows its title while it lasts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace elbero.Host
{
    public class HostPrompt
    {
        readonly TaskCompletionSource<bool> _answer = new TaskCompletionSource<bool>();

        public HostPrompt(string title, string message, params string[] buttons)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
        }

        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }
        public Task<bool> Answer => _answer.Task;

        /// <summary>
        /// The first button is OK (true), the second cancels (false).
        /// </summary>
        public void Press(int button) => _answer.TrySetResult(button == 0);
    }

    public class HostUserDialogs : IUserDialogs
    {
        readonly List<HostPrompt> _prompts = new List<HostPrompt>();
        readonly List<Progress> _loadings = new List<Progress>();

        public HostPrompt Pending => _prompts.LastOrDefault(p => !p.Answer.IsCompleted);

        public string LoadingTitle => _loadings.LastOrDefault(l => l.IsShowing)?.Title;

        public Task AlertAsync(AlertConfig config) => Ask(new HostPrompt(config.Title, config.Message, config.OkText));

        public Task<bool> ConfirmAsync(ConfirmConfig config) => Ask(new HostPrompt(config.Title, config.Message, config.OkText, config.CancelText));

        public IProgressDialog Loading(string title = null)
        {
            _loadings.RemoveAll(l => !l.IsShowing);
            var loading = new Progress { Title = title ?? "" };
            _loadings.Add(loading);
            return loading;
        }

        Task<bool> Ask(HostPrompt prompt)
        {
            _prompts.RemoveAll(p => p.Answer.IsCompleted);
            _prompts.Add(prompt);
            return prompt.Answer;
        }

        class Progress : IProgressDialog
        {
            public string Title { get; set; }
            public int PercentComplete { get; set; }
            public bool IsShowing { get; private set; } = true;
            public void Hide() => IsShowing = false;
        }
    }
}
