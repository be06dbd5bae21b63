/*
 * Builds a dynamic new-ticket form as two groups of entries, required and optional, from the data
 * passed to Prepare. It also exposes the commands that the entries and the submit button use.
 * Prepare copies the departments, form settings, window fields and current view id, then calls
 * BuildFormFields, which reads all of them. Every property change on a required entry re-announces
 * CanSubmitData, which is true when each entry of the first group reports IsSelected. Picking
 * another form window runs ChangeForm with that window's WindowId. Each command property builds a
 * fresh command on every read and hands its builder this view model and the injected services.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using WELVIZO.Commands;
using WELVIZO.Commands.AddTicketVM;
using WELVIZO.Commands.TicketDetailsVM;
using WELVIZO.Model;
using WELVIZO.Model.AddForm;
using WELVIZO.Model.Services;
using WELVIZO.PlatformSpecific;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Menu;
using MvvmCross;
using MvvmCross.Commands;
using WELVIZO.Model.Ticket;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.ServiceObjects.Tickets;

namespace WELVIZO.ViewModels.Tickets
{
    public class AddNewTicketViewModel : BaseApplicationMvxViewModel<AddTicketDetails>
    {
        public ObservableCollection<GroupedData> FormFields { get; set; } = new ObservableCollection<GroupedData>();

        private readonly IRestService _restService;
        private readonly PickOperatorService _pickItemService;
        private readonly AttachmentServices _attachmentServices;
        /// <summary>
        /// Backing field for IsRingActive; it starts true and only ToggleNotification flips it.
        /// </summary>
        private bool isRingActive = true;
        private readonly IAppInfo _appInfo;


        public override void Prepare(AddTicketDetails parameter)
        {
            base.Prepare(parameter);

            AvailableDepartments = parameter.AvailableDepartments;
            FormSettings = parameter.FormSettings;
            FormWindowFields = parameter.FormWindowFields;
            // Kept as text because BuildFormFields compares it with WindowId.ToString(); for
            // example, a CurrentViewId of 7 becomes "7".
            SelectedViewId = parameter.CurrentViewId.ToString();
            // Must come after the assignments above, because the build reads FormSettings,
            // SelectedViewId, AvailableDepartments and FormWindowFields. A null in any of them
            // makes the LINQ calls in the build throw.
            BuildFormFields();
        }

        public AddNewTicketViewModel(IRestService restService, PickOperatorService pickItemService, AttachmentServices attachmentServices, IAppInfo appInfo)
        {
            _restService = restService;
            _pickItemService = pickItemService;
            _attachmentServices = attachmentServices;
            _appInfo = appInfo;
        }


        public IEnumerable<FormWindowField> FormWindowFields { get; set; }


        /// <summary>
        /// Rebuilds from scratch. The Clear means a repeated call, such as one after a form window
        /// change, replaces both groups instead of appending to them, and every call creates new
        /// entry objects.
        /// </summary>
        public void BuildFormFields()
        {
            FormFields.Clear();

            var requiredFields = new ObservableCollection<object>();

            // Fixed entries get a negative CrmId and IsFormNotFieldParameter = true, which sets
            // them apart from entries built from FormWindowFields. The preselected setting is the
            // one whose WindowId text equals SelectedViewId, or null if none matches.
            var selectedFormItem = new SelectItemForm
            {
                Name = "Form Window",
                Hint = "select form window",
                Items = FormSettings,
                SelectedItem = FormSettings.FirstOrDefault(x => x.WindowId.ToString() == SelectedViewId),
                IsFormNotFieldParameter = true,
                CrmId = (-1).ToString()
            };

            requiredFields.Add(selectedFormItem);

            // Subscribed after the initializer, so the initial SelectedItem does not run
            // ChangeForm; only later non-null selections do, passing that setting's WindowId. If
            // no setting matched SelectedViewId, the Android default-selection step at the end
            // also passes through here.
            selectedFormItem.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(SelectItemForm.SelectedItem) &&
                    selectedFormItem.SelectedItem != null)
                {
                    ChangeForm.Execute((selectedFormItem.SelectedItem as FormSettings).WindowId);
                }
            };

            // The department list is copied with ToList, and the entry starts with nothing
            // selected.
            requiredFields.Add(new SelectItemForm
            {
                Name = "Assigned Deparment",
                Hint = "select department",
                Items = AvailableDepartments.ToList(),
                SelectedItem = null,
                IsFormNotFieldParameter = true,
                CrmId = (-2).ToString()
            });

            // Required window fields are taken in FieldOrder order. Each one becomes the entry
            // type of its first true Is* flag, checked in the sequence below, and a field with
            // none of these flags gets no entry.
            foreach (var field in FormWindowFields
                .Where(x => x.FieldRequired)
                .OrderBy(x => x.FieldOrder))
            {
                if (field.IsTextBox)
                {
                    // The hint falls back to the label only when the placeholder is null; an empty
                    // placeholder is kept as is.
                    requiredFields.Add(new TextFieldForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        EnteredText = field.FieldValue,
                        CrmId = field.GetFieldId()
                    });
                }
                else if (field.IsDropDown)
                {
                    requiredFields.Add(new SelectItemForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options,
                        CrmId = field.GetFieldId()
                    });
                }
                else if (field.IsDatePicker)
                {
                    var dateForm = new SelectDateForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        CrmId = field.GetFieldId()
                    };
                    requiredFields.Add(dateForm);
                }
                else if (field.IsCheckBoxList)
                {
                    // A checkbox list allows several choices; the radio-button case below uses the
                    // same type with IsSingleSelect = true.
                    var form1 = new SelectListItemForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options.ToList(),
                        CrmId = field.GetFieldId()
                    };
                    requiredFields.Add(form1);
                }
                else if (field.IsRadioButton)
                {
                    var form1 = new SelectListItemForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options.ToList(),
                        CrmId = field.GetFieldId(),
                        IsSingleSelect = true
                    };
                    requiredFields.Add(form1);
                }
                else if (field.IsFileUpload)
                {
                    // Reading AddAttachment builds one command for this entry. FileDataFormId
                    // comes from GetFileDataId, which is separate from the CrmId.
                    var form1 = new FileUploadForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        CrmId = field.GetFieldId(),
                        FileDataFormId = field.GetFileDataId(),
                        AddFileCommand = AddAttachment
                    };
                    requiredFields.Add(form1);
                }
            }

            var optionalFields = new ObservableCollection<object>();

            // Label is the display text and Value is the enum member name; for example,
            // TicketStatus.WaitingFeedback gives "WaitingFeedback" for "Waiting for feedback".
            optionalFields.Add(new SelectItemForm
            {
                Name = "Ticket Status",
                Hint = "select ticket status",
                Items = new List<FormWindowOption>
                {
                    new FormWindowOption
                    {
                        Label = "Open",
                        Value = TicketStatus.Open.ToString()
                    },
                    new FormWindowOption
                    {
                        Label = "Closed",
                        Value = TicketStatus.Closed.ToString()
                    },
                    new FormWindowOption
                    {
                        Label = "Working",
                        Value = TicketStatus.Working.ToString()
                    },
                    new FormWindowOption
                    {
                        Label = "Waiting for feedback",
                        Value = TicketStatus.WaitingFeedback.ToString()
                    },
                    new FormWindowOption
                    {
                        Label = "Feedback received",
                        Value = TicketStatus.FeedbackReceived.ToString()
                    },
                    new FormWindowOption
                    {
                        Label = "Comment added",
                        Value = TicketStatus.CommentAdded.ToString()
                    }
                },
                SelectedItem = null,
                IsFormNotFieldParameter = true,
                CrmId = (-3).ToString()
            });

            // This entry goes into the required group, so it counts toward CanSubmitData.
            // bool.ToString gives "False" and "True" as the two option values.
            requiredFields.Add(new SelectItemForm
            {
                Name = "Is private ticket?",
                Hint = "Select is ticket private",
                Items = new List<FormWindowOption>
                {
                    new FormWindowOption
                    {
                        Label = "No", Value = false.ToString()
                    },
                    new FormWindowOption
                    {
                        Label = "Yes", Value = true.ToString()
                    }
                },
                SelectedItem = null,
                IsFormNotFieldParameter = true,
                CrmId = (-4).ToString()
            });

            // The operator entry sets FormId instead of CrmId and receives PickAgent, a newly
            // built operator-pick command.
            optionalFields.Add(new AssignOperatorForm(PickAgent)
            {
                IsFormNotFieldParameter = true,
                FormId = (-6).ToString()
            });

            // Optional window fields use the same flag-to-entry mapping as the required ones. They
            // are never subscribed to ItemOnPropertyChanged, so changes to them do not refresh
            // CanSubmitData.
            foreach (var field in FormWindowFields
                .Where(x => !x.FieldRequired)
                .OrderBy(x => x.FieldOrder))
            {
                if (field.IsTextBox)
                {
                    optionalFields.Add(new TextFieldForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        EnteredText = field.FieldValue,
                        CrmId = field.GetFieldId()
                    });
                }
                else if (field.IsDropDown)
                {
                    var form = new SelectItemForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options,
                        CrmId = field.GetFieldId()
                    };
                    optionalFields.Add(form);
                }
                else if (field.IsDatePicker)
                {
                    var dateForm = new SelectDateForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        CrmId = field.GetFieldId()
                    };
                    optionalFields.Add(dateForm);
                }
                else if (field.IsCheckBoxList)
                {
                    var form = new SelectListItemForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options,
                        CrmId = field.GetFieldId()
                    };
                    optionalFields.Add(form);
                }
                else if (field.IsRadioButton)
                {
                    var form = new SelectListItemForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options.ToList(),
                        CrmId = field.GetFieldId(),
                        IsSingleSelect = true
                    };
                    optionalFields.Add(form);
                }
                else if (field.IsFileUpload)
                {
                    var form1 = new FileUploadForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        CrmId = field.GetFieldId(),
                        FileDataFormId = field.GetFileDataId(),
                        AddFileCommand = AddAttachment
                    };
                    optionalFields.Add(form1);
                }
            }

            // Only required entries are wired up, because CanSubmitData looks at the required
            // group alone. Cast throws InvalidCastException if any entry does not implement
            // INotifyPropertyChanged.
            foreach (var requiredField in requiredFields.Cast<INotifyPropertyChanged>())
            {
                requiredField.PropertyChanged += ItemOnPropertyChanged;
            }

            // The required group must be added first, because CanSubmitData reads
            // FormFields.FirstOrDefault().
            FormFields.Add(new GroupedData
            {
                Key = "REQUIRED FIELDS",
                Items = requiredFields
            });
            FormFields.Add(new GroupedData
            {
                Key = "OPTIONAL FIELDS",
                Items = optionalFields
                
            });

            // On Android, every SelectItemForm in either group that is still unselected gets the
            // first of its Items, or stays null when Items is empty. Required entries are already
            // subscribed, so these assignments also refresh CanSubmitData.
            if (_appInfo.OperatingSystem == OperatingSystem.Android)
            {
                foreach (var field in FormFields.SelectMany(x =>
                    x.Items.Cast<object>().Where(item => item is SelectItemForm).Cast<SelectItemForm>().ToList()))
                {
                    if (field.SelectedItem == null)
                    {
                        field.SelectedItem = field.Items.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Any property change on any required entry lands here and re-announces CanSubmitData, so
        /// bindings query it again.
        /// </summary>
        private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => CanSubmitData);
        }


        public IEnumerable<FormSettings> FormSettings { get; set; }

        public IEnumerable<Department> AvailableDepartments { get; private set; }

        /// <summary>
        /// Each read creates a new command from the pick service and this view model.
        /// </summary>
        public MvxCommand PickAgent
        {
            get => new PickTicketOperatorCommandBuilder(_pickItemService, this).BuildCommand();
        }

        public MvxCommand SubmitCommand => new SubmitTicketCommandBuilder(this,_attachmentServices.FileStreamService, _restService).BuildCommand();

        /// <summary>
        /// Navigates to AddAttachmentMenuViewModel and passes the command's string parameter on as
        /// the navigation parameter.
        /// </summary>
        public MvxCommand<string> AddAttachment
        {
            get => new MvxExceptionGuardedCommand<string>(crmId =>
            {
                ShowViewModel<AddAttachmentMenuViewModel, string>(crmId);
            });
        }

        /// <summary>
        /// This command and the two photo commands below take the target FileUploadForm as their
        /// parameter and are rebuilt on every read from AttachmentServices; TakeNewPhoto also gets
        /// IAppInfo.
        /// </summary>
        public MvxCommand<FileUploadForm> ChooseFromLibrary
        {
            get => new PickAttachmentFromLibraryCommandBuilder(_attachmentServices).BuildCommand();
        }

        public MvxCommand<FileUploadForm> UseLastPhotoTaken
        {
            get => new UseLastTakenPhotoCommandBuilder(_attachmentServices)
                .BuildCommand();
        }

        public MvxCommand<FileUploadForm> TakeNewPhoto
        {
            get => new TakePhotoAttachmentCommandBuilder(_attachmentServices, _appInfo)
                .BuildCommand();
        }

        /// <summary>
        /// BuildFormFields must have run first: with FormFields empty, FirstOrDefault returns null
        /// and reading Items throws. Every required entry must also implement IFormField, or Cast
        /// throws. Optional entries play no part.
        /// </summary>
        public bool CanSubmitData
        {
            get => FormFields
                .FirstOrDefault().Items
                .Cast<IFormField>()
                .All(x => x.IsSelected);
        }

        public bool IsRingActive
        {
            get => isRingActive;
            // SetProperty stores the value and raises the change notification only when it differs
            // from the current one.
            set => SetProperty(ref isRingActive, value);
        }

        public MvxCommand ToggleNotification => new MvxExceptionGuardedCommand(() => IsRingActive = !IsRingActive);

        /// <summary>
        /// The parameter is the WindowId of the newly chosen form settings, as sent by the Form
        /// Window entry's handler.
        /// </summary>
        public MvxCommand<int> ChangeForm
        {
            get => new ChangeTicketFormCommandBuilder(this, _restService)
                .BuildCommand();
        }

        /// <summary>
        /// The text form of the current window id, matched against WindowId.ToString() when the
        /// form window entry is preselected.
        /// </summary>
        public string SelectedViewId { get; set; }
    }
}
