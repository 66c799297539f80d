/*
 * Composes a chat message for either one private user or one project channel, keeping the text, up
 * to five preview images and the state of an edit in progress. The constructor that runs picks the
 * send logic, the draft store and, for channels only, the channel notification. It then loads any
 * saved draft. Each change to Message is passed to the draft store without waiting. Every image
 * path shares the same checks: CanAddImage, the per-image byte cap and removal of duplicates by
 * hash. SendMessage trims and validates the text, then sends it with images, edits an existing
 * message or sends plain text, and afterwards publishes MessageSent, clears the composer and marks
 * the conversation read.
 */
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts;
using ClientExtensions.Contracts.Chats;
using ClientExtensions.Contracts.Logic.Notification;
using ClientExtensions.Contracts.Settings;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.MessageConverter;
using ClientExtensions.Models;
using ClientUserControls.Events.Chat;
using CoreLogicC;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Exceptions.Net;
using Extensions.Helpers;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.Logger;
using Logger = Extensions.Logger;
using Microsoft.Win32;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ClientUserControls.ViewModels.MessageManager
{
    public class MessageSenderViewModel<TMessage> : BindableDisposableBase, IMessageSender, IMessageImagesCollection
        where TMessage : BaseChatMessage
    {
        //речь про текст сообщения
        private const int MaxTextLength = 1000000; //1 000 000
        /// <summary>
        /// This limit is checked against the fragment count from TALDANEXSyntaxTrim, not against the
        /// character count.
        /// </summary>
        private const int MaxNodesCountAndEmojiLength = 2000;
        // 5 MB
        private const int MaxImageLength = 5242880; // 5 MB


        /// <summary>
        /// Raised only by DeleteImage; clearing Images after a send, on closing an edit or on
        /// dispose raises nothing.
        /// </summary>
        public event EventHandler<ImagePreviewItem> RemoveImage;


        private readonly ISendChatMessagesLogic send_message_logic;
        private readonly IReceivingChatMessagesLogic<TMessage> receiving_chat_messages_logic;
        private readonly IChannelMessageNotification channel_message_notification;

        /// <summary>
        /// Set only for a channel and left at 0 for a private chat; read by the channel
        /// notification calls.
        /// </summary>
        private readonly int project_id;
        /// <summary>
        /// Set only for a private chat and left at 0 for a channel; passed to
        /// PrivateMessageNotification.MessageSent.
        /// </summary>
        private readonly int user_id;

        private string message;
        private string edit_message;
        private int? id_edit_message;
        private ObservableCollection<ImagePreviewItem> images;

        private readonly IMessageDraftSettings draft_settings;

        public int IdOwner { get; }

        public string[] OwnerNames { get; }
        /// <summary>
        /// Joins the three name parts with spaces and trims the ends, so the channel parts { "",
        /// "Dev", "" } give "Dev".
        /// </summary>
        public string OwnerName => string.Join(" ", OwnerNames ?? new string[] { "" }).Trim();

        public bool IsChannelMessage { get; }

       
        public int? IdEditMessage { get => id_edit_message;
            // IsEditMessage is derived from this id, so the callback raises its change too and
            // bindings on edit mode update.
            set => SetProperty(ref id_edit_message, value, () => RaisePropertyChanged(nameof(IsEditMessage))); }
        public string EditMessage { get => edit_message; set => SetProperty(ref edit_message, value); }
        public bool IsEditMessage => IdEditMessage.HasValue;

        public string Message
        {
            get => message;
            set
            {
                // A null value is stored as an empty string, so setting Message to null also
                // passes "" to the draft store.
                SetProperty(ref message, value ?? "", () =>
                  {   GeneralClass.ForgetSafely(draft_settings.SaveMessageToDraftAsync(IdOwner, message)); });
            }
        }

        public SolidColorBrush ErrorBorder => Brushes.Transparent;



        public ObservableCollection<ImagePreviewItem> Images { get => images; private set => images = value; }
        IEnumerable<IModelImage> IMessageImagesCollection.Images => Images;
        /// <summary>
        /// Comes from the static QuickImages class, so every sender view model binds the same
        /// collection.
        /// </summary>
        public ObservableCollection<ImagePreviewItem> QuickImages => ClientUserControls.ViewModels.MessageManager.QuickImages.Images;
        public string[] QuickAnswers => MessageSenderSettings.Settings.GetQuickAnswers();

        public ClientExtensions.RedirectionProperty<bool> IsCodeMessageEditor => MessageSenderSettings.IsCodeMessageEditor;
        /// <summary>
        /// A null redirection property counts as the normal editor.
        /// </summary>
        bool IMessageSender.IsCodeMessageEditor => IsCodeMessageEditor?.Value ?? false;


        #region Commands

        public SyncCommand<string[]> DropImagesCommand { get; }
        public SyncCommand AddImagesCommand { get; }
        public SyncCommand<ImagePreviewItem> DeleteImageCommand { get; }

        public SyncCommand MessageEditCommand { get; }
        public SyncCommand CloseEditCommand { get; }


        public SyncCommand<string> SendMessageCommand { get; }

        public SyncCommand SetReadMsgCommand { get; }

        public SyncCommand OpenQuickImagesFolderCommand { get; }
        public AsyncCommand<bool> LoadQuickImagesCommand { get; }

        //выбор редактора сообщений. 
        //Параметр строка, если null, то большой редактор сообщений,
        //если строка, то маленький редактор сообщений в которую будет добавлена строка
        public SyncCommand<string> SwichEditorCommand { get; }

        #endregion

        #region Constructors

        private MessageSenderViewModel()
        {
            Images = new ObservableCollection<ImagePreviewItem>();

            DropImagesCommand = new SyncCommand<string[]>(DropImages);
            // The dialog offers jpg, jpeg, png and bmp files, and the chosen paths still pass
            // through the checks in AddImages.
            AddImagesCommand = new SyncCommand(() =>
            {
                        OpenFileDialog open_file_dialog = new OpenFileDialog()
                        {
                            Filter = "Jpg;Jpeg;Png;Bmp|*.JPG;*.JPEG;*.PNG;*.BMP",
                            Multiselect = true
                        };

                        if (open_file_dialog.ShowDialog() == true)
                            DropImages(open_file_dialog.FileNames);
            }, CanAddImage);


            DeleteImageCommand = new SyncCommand<ImagePreviewItem>(DeleteImage);


            // Only publishes the owner id and channel flag; IdEditMessage is not set here, so edit
            // mode starts only when some other code assigns it.
            MessageEditCommand = new SyncCommand(() =>
                ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<MyLastMessageEditEvent>().Publish((IdOwner, IsChannelMessage)));
            CloseEditCommand = new SyncCommand(() =>
            {
                IdEditMessage = null;
                // The assignment expression passes null on to EditMessage, while Message itself
                // stores the empty string.
                EditMessage = Message = null;
                Images.Clear();
            });

            // Stores the view's text first, which also saves it as the draft, then starts
            // SendMessage without awaiting it, so the command returns before the send ends.
            SendMessageCommand = new SyncCommand<string>((msg) =>
            {
                Message = msg;
                GeneralClass.ForgetSafely(SendMessage());
            });


            // In a private chat channel_message_notification is null, so only SetReadMessageAsync
            // runs; its task is not awaited.
            SetReadMsgCommand = new SyncCommand(() =>
            {
                send_message_logic?.SetReadMessageAsync();
                channel_message_notification?.ReadChannelMessage(project_id);
            });

            OpenQuickImagesFolderCommand = new SyncCommand(ClientUserControls.ViewModels.MessageManager.QuickImages.OpenCatalog);
            LoadQuickImagesCommand = new AsyncCommand<bool>(async (p, o) => { await ClientUserControls.ViewModels.MessageManager.QuickImages.UpdateQuickImagesAsync(p); });

            // A null argument switches to the code editor and leaves Message as it is; a string
            // replaces the whole Message and switches to the small editor.
            SwichEditorCommand = new SyncCommand<string>(msg =>
            {
                if (msg != null)
                    Message = msg;
                IsCodeMessageEditor.Value = msg == null;
            });
        }

        /// <summary>
        /// Private chat: IdOwner and user_id are both the user's id, and no channel notification is
        /// set up.
        /// </summary>
        public MessageSenderViewModel(CommonUser user, IReceivingChatMessagesLogic<TMessage> receiving_logic):this()
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            IdOwner = user.Id;
            OwnerNames =new string[] { user.Surname, user.Name, user.Patronymic };
            IsChannelMessage = false;
            user_id = user.Id;

            send_message_logic = CoreLogicFactory.Instance.GetSendChatMessagesLogicInterfaceForPrivate(user.Id);
            receiving_chat_messages_logic = receiving_logic;
            // If the settings object does not implement IMessageDraftSettings this is null;
            // awaiting the null task in LoadDraftAsync then throws inside its empty catch, so the
            // composer starts empty.
            draft_settings = ClientLogic.LANROTOSettings.Instance.PrivatesSettingsLogic as IMessageDraftSettings;
            // LoadDraftAsync is async void, so construction finishes before the draft arrives and
            // Message may change afterwards.
            LoadDraftAsync();
        }


        public MessageSenderViewModel(CommonProject project, IReceivingChatMessagesLogic<TMessage> receiving_logic) : this()
        {
            if (project == null) throw new ArgumentNullException(nameof(project));
            send_message_logic = CoreLogicFactory.Instance.GetSendChatMessagesLogicInterfaceForProject(project.Id);
            IdOwner = project.Id;
            OwnerNames = new string[] { "", project.ShortName, "" };
            IsChannelMessage = true;
            project_id = project.Id;
            receiving_chat_messages_logic = receiving_logic;

            channel_message_notification = ClientLogic.LANROTONotification.Instace.ChannelMessageNotification;
            draft_settings = ClientLogic.LANROTOSettings.Instance.ChannelsSettingsLogic as IMessageDraftSettings;
            LoadDraftAsync();
        }

        /// <summary>
        /// Any failure is swallowed, and a draft that is only whitespace is ignored. A loaded draft
        /// goes through the Message setter, which saves it back to the draft store.
        /// </summary>
        private async void LoadDraftAsync()
        {
            string message_draft = string.Empty;
            try { message_draft =await draft_settings?.GetMessageDraftAsync(IdOwner); } catch { }
            if (!string.IsNullOrWhiteSpace(message_draft))
                Message = message_draft;
        }
        #endregion

        /// <summary>
        /// Returns the first image with a matching hash, or null for a null or empty hash.
        /// </summary>
        public IModelImage GetImage(string hash) => string.IsNullOrEmpty(hash) ? null : Images.FirstOrDefault(i => i.Hash == hash);

        /// <summary>
        /// Negative ids are never looked up.
        /// </summary>
        public IModelImage GetImage(int id) => id >= 0 ? Images.FirstOrDefault(i => i.Id == id) : null;


        /// <summary>
        /// Keeps the id of the item passed in rather than calling NextImageId. Returns null in
        /// every case, whether the image was added or not.
        /// </summary>
        public IModelImage AddImage(ImagePreviewItem image)
        {
            var old = images.FirstOrDefault(i => i.Hash == image.Hash);
            if (old == null && CanAddImage() && image.Bytes.Length <= MaxImageLength)
                Images.Add(image);

            return null;
        }



        public IModelImage AddImage(BitmapSource source)
        {
            if (CanAddImage() && source != null)
            {
                // Re-encodes the bitmap as JPG, so the size cap and the hash apply to the encoded
                // bytes, not to the source pixels.
                var bytes = ImageHelper.ConvertToJpgBytes(source, 100);
                if (bytes != null && bytes.Length <= MaxImageLength)
                {
                    // The preview id is one more than the highest id present, so ids stay unique:
                    // 0 for the first image.
                    var image = new ImagePreviewItem(NextImageId(),
                        ImageHelper.ToBitmapImage(bytes, 80), bytes, ".jpg");
                    // The hash is taken from the new item, so pasting the same bitmap twice adds
                    // it once.
                    if (Images.FirstOrDefault(i => i.Hash == image.Hash) == null)
                    Images.Add(image);
                }
            }
            return null;
        }


        /// <summary>
        /// CanAddImage is checked once here and again inside each AddImage call. For example, with
        /// three images already attached and four valid paths, only the first two are added. Paths
        /// that are missing, not images, or over the cap are dropped without a message.
        /// </summary>
        public IModelImage[] AddImages(params string[] paths)
        {
            return CanAddImage() ? paths.Select(path =>
            {
                if (File.Exists(path))
                {
                    var info = new FileInfo(path);
                    if (info!=null && info.IsImage() && info.Length <= MaxImageLength)
                        return info;
                }
                return null;
            }).Where(file=> file != null).Select(file => AddImage(File.ReadAllBytes(file.FullName), file.Extension, file.Name)).Where(r=>r!=null).ToArray() : new IModelImage[0];
        }

        /// <summary>
        /// Optional ext and name go to the preview item; an image that is too large, a duplicate
        /// hash or a full collection leaves Images unchanged.
        /// </summary>
        public IModelImage AddImage(byte[] bytes, string ext= null, string name=null)
        {
            if (CanAddImage() && bytes.Length <= MaxImageLength)
            { 
             var image = new ImagePreviewItem(NextImageId(),ImageHelper.ToBitmapImage(bytes, 80),bytes, ext, name);
             if (Images.FirstOrDefault(i => i.Hash == image.Hash) == null)
              Images.Add(image);
            }
            return null;
        }

        private void DropImages(string[] paths) => AddImages(paths);

        /// <summary>
        /// False while editing and once five images are attached. After SafeDispose, Images is
        /// null, so the lifted comparison null &lt; 5 gives false.
        /// </summary>
        private bool CanAddImage() => !IsEditMessage && Images?.Count < 5;

        /// <summary>
        /// One above the highest id present, e.g. ids {0, 2} give 3. After the highest is deleted
        /// its id can be used again: {0, 1} minus 1 gives 1.
        /// </summary>
        private int NextImageId() => Images.Count == 0 ? 0 : Images.Max(i => i.Id) + 1;

        /// <summary>
        /// Ignored in edit mode, so the image set cannot change during an edit. RemoveImage is
        /// raised even when the item was not in the collection.
        /// </summary>
        private void DeleteImage(ImagePreviewItem image)
        {
            if (IsEditMessage)
                return;
            Images.Remove(image);
            RemoveImage?.Invoke(this, image);
        }


        /// <summary>
        /// Writes to the shared settings; QuickAnswers reads them again on each access.
        /// </summary>
        public void SetQuickAnswer(int index, string value) => MessageSenderSettings.Settings.SetQuickAnswer(index, value);


     
        private async Task SendMessage()
        {
            // The trim also reports the number of formatting fragments; a null result becomes
            // empty so the length checks below cannot fail on null.
            string input = MessageConverter.TALDANEXSyntaxTrim(Message, out var nodes_count) ?? string.Empty;

            // Emptiness is judged on the text with formatting syntax removed, so markup alone with
            // no images is not sent, while images with empty text are.
            if (string.IsNullOrWhiteSpace(MessageConverter.CleanTALDANEXSyntax(input)?.Trim()) && Images.Count == 0)
            { Logger.Log.Instance.ForMethod().Debug($"Begin\\End return, reason - empty message "); return; }

            // Checked before the fragment count; this dialog text names both limits.
            if (input.Length > MaxTextLength)
            {
                ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog($"Превышена максимальная длина сообщения - {MaxTextLength} символов или максимальное количество блоков форматирования {MaxNodesCountAndEmojiLength}", CancellationToken.None);
                return;
            }

            if (nodes_count > MaxNodesCountAndEmojiLength)
            {
                ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog($"Превышено максимальное количество фрагментов форматирования и данных эмодзи {MaxNodesCountAndEmojiLength}", CancellationToken.None);
                return;
            }

           
               
             
            try
            {
              Logger.Log.Instance.ForMethod().Debug($"Enter try SendMessageAsync");

                // Edit mode always takes the else branch, so an edit sends only text and never the
                // attached images.
                if (!IsEditMessage && Images.Count > 0)
                {
                  try
                  {
                    Logger.Log.Instance.ForMethod().Debug($"Begin SendMessageAsync with images");
                    // Each image goes out with its preview id and raw bytes, so the ids match
                    // those that GetImage(int) looks up.
                    var images = Images.Select(i => new CommonChatContent(i.Id, i.Bytes)).ToArray();
                    await send_message_logic.SendMessageAsync(input, BaseChatMessage.EOptionalType.None,CancellationToken.None, images);
                    Logger.Log.Instance.ForMethod().Debug($"End SendMessageAsync with images");
                  }
                  catch (FaultException<AccessDeniedException> ex)
                  {
                           Logger.Log.Instance.ForMethod().Debug($"Enter SendMessageAsync with images AccessDeniedException");
                           ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog(ex.Message);
                           Logger.Log.Instance.ForMethod().Debug($"Exit Catch SendMessageAsync with images AccessDeniedException");
                  }
                }
                else
                {
                  
                      // The pattern takes the id out of the nullable field. The id is reset only
                      // after the server has taken the edit, so the next send is a new message again.
                      if (IsEditMessage && id_edit_message is int id)
                       {
                         Logger.Log.Instance.ForMethod().Debug($"Begin EditMessageAsync");
                         await receiving_chat_messages_logic.EditMessageAsync(id, input);
                         IdEditMessage = null;
                         Logger.Log.Instance.ForMethod().Debug($"End EditMessageAsync");
                    }
                      else
                      {
                          try
                          {
                              Logger.Log.Instance.ForMethod().Debug($"Begin send_message_logic.SendMessageAsync");
                              await send_message_logic.SendMessageAsync(input);
                              Logger.Log.Instance.ForMethod().Debug($"End send_message_logic.SendMessageAsync");
                          }
                          catch (FaultException<AccessDeniedException> ex)
                          {
                              Logger.Log.Instance.ForMethod().Debug($"Enter Catch send_message_logic.SendMessageAsync AccessDeniedException");
                              ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog(ex.Message);
                              Logger.Log.Instance.ForMethod().Debug($"Exit Catch send_message_logic.SendMessageAsync AccessDeniedException");
                          }
                     }
                     }

                Logger.Log.Instance.ForMethod().Debug($"Exit try SendMessageAsync");
            }
            catch (FaultException<AccessDeniedException> ex)
            {
                  // Both send calls catch access-denied errors themselves, so only
                  // EditMessageAsync reaches this catch. IdEditMessage then stays set, and the
                  // composer remains in edit mode with its text cleared below.
                  Logger.Log.Instance.ForMethod().Debug($"Enter Catch SendMessageAsync\\EditMessageAsync AccessDeniedException");
                  ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog(ex.Message);
                  Logger.Log.Instance.ForMethod().Debug($"Exit Catch SendMessageAsync\\EditMessageAsync AccessDeniedException");
            }

            Logger.Log.Instance.ForMethod().Debug($"Begin Client event OnMessageSent");
            // The sent event, the private notification, clearing the composer and marking the
            // conversation read run after every branch above, including after an access-denied
            // dialog has been shown; any other failure of the send ends SendMessage before this
            // point, so the composer keeps the message.
            ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<MessageSent>().Publish((IsChannelMessage,IdOwner));
            // Only private chats notify here; user_id is 0 for channels.
            if (!IsChannelMessage)
            {
                Logger.Log.Instance.ForMethod().Debug($"Begin Client event PrivateMessageNotification");
                ClientLogic.LANROTONotification.Instace.PrivateMessageNotification.MessageSent(user_id);
                Logger.Log.Instance.ForMethod().Debug($"End Client event PrivateMessageNotification");
            }
            
            // Clearing goes through the setter, so the empty string also replaces the saved draft.
            Message = null;
            Images.Clear();

          

            try
             {
                Logger.Log.Instance.ForMethod().Debug($"Enter try SetReadMessageAsync");
                // SetReadMessageAsync is not awaited, so this catch covers only exceptions thrown
                // before a task is returned, or by ReadChannelMessage.
                GeneralClass.ForgetSafely(send_message_logic.SetReadMessageAsync());
                 channel_message_notification?.ReadChannelMessage(project_id);
                 Logger.Log.Instance.ForMethod().Debug($"Exit try SetReadMessageAsync");
             }
            catch (FaultException<AccessDeniedException> ex)
             {
                  Logger.Log.Instance.ForMethod().Debug($"Enter Catch SetReadMessageAsync AccessDeniedException");
                  ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog(ex.Message);
                  Logger.Log.Instance.ForMethod().Debug($"Exit Catch SetReadMessageAsync AccessDeniedException");
              }

            Logger.Log.Instance.ForMethod().Debug($"End SendMessage: Return void");
        }

        /// <summary>
        /// Also disposes the receiving logic that the caller passed in, so this view model owns it
        /// from construction on. Images is cleared before it is set to null so bound views see the
        /// items removed, and CanAddImage returns false after that.
        /// </summary>
        protected override void SafeDispose()
        {
            receiving_chat_messages_logic?.Dispose();
            send_message_logic?.Dispose();

            Message = null;
            Images.Clear();
            Images = null;
        }
    }
}
