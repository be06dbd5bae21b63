/*
 * Builds and drives the form for adding a call log. Prepare copies the departments, form settings,
 * window fields and current window id from the navigation parameter, then calls BuildFormFields.
 * BuildFormFields fills FormFields with two groups, required first and optional second, each made
 * of fixed form-level pickers followed by the window's fields in FieldOrder. Choosing another form
 * window in the first group runs ChangeForm, and any property change on a required item re-raises
 * CanSubmitData. The command properties pass this view model and the injected services to command
 * builders, creating a new command on every read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WELVIZO.Commands;
using WELVIZO.Commands.AddCallLogVM;
using WELVIZO.Commands.AddTicketVM;
using WELVIZO.Commands.CallLogDetailsVM;
using WELVIZO.Model.AddForm;
using WELVIZO.Model.Services;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.Ticket;
using WELVIZO.PlatformSpecific;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.Services;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Storage;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Menu;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.CallLogs
{
    /// <summary>
    /// The generic argument AddCallbackDetails is the navigation parameter that Prepare receives.
    /// </summary>
    public class AddNewCallLogViewModel : BaseApplicationMvxViewModel<AddCallbackDetails>
    {
        private readonly IRestService _restService;
        private readonly PickOperatorService _pickItemService;
        private readonly AttachmentServices _attachmentServices;
        private readonly IFileStreamService _fileStreamService;
        private readonly IAppInfo _appInfo;

        public AddNewCallLogViewModel(IRestService restService, PickOperatorService pickItemService,  AttachmentServices attachmentServices,
            IFileStreamService fileStreamService, IAppInfo appInfo)
        {
            _restService = restService;
            _pickItemService = pickItemService;
            _attachmentServices = attachmentServices;
            _fileStreamService = fileStreamService;
            _appInfo = appInfo;
        }

        /// <summary>
        /// The sources are assigned before building because BuildFormFields reads FormSettings,
        /// AvailableDepartments and FormWindowFields directly, and LINQ throws on a null source.
        /// CurrentViewId is kept as text because the window picker compares it with
        /// WindowId.ToString().
        /// </summary>
        public override void Prepare(AddCallbackDetails parameter)
        {
            base.Prepare(parameter);
            AvailableDepartments = parameter.AvailableDepartments;
            FormSettings = parameter.FormSettings;
            FormWindowFields = parameter.FormWindowFields;
            SelectedViewId = parameter.CurrentViewId.ToString();
            FormFields.Clear();
            BuildFormFields();
        }

        /// <summary>
        /// This is the text form of the current window id. With id 7, only a FormSettings whose
        /// WindowId is 7 becomes the initial window selection.
        /// </summary>
        public string SelectedViewId { get; set; }

        public IEnumerable<FormWindowField> FormWindowFields { get; set; }
        /// <summary>
        /// After a build this holds two groups: index 0 is required and index 1 is optional.
        /// CanSubmitData depends on that order.
        /// </summary>
        public ObservableCollection<GroupedData> FormFields { get; set; } = new ObservableCollection<GroupedData>();
        public IEnumerable<FormSettings> FormSettings { get; set; }
        public IEnumerable<Department> AvailableDepartments { get; private set; }

        /// <summary>
        /// This is subscribed only to required-group items, so edits in optional fields never
        /// re-evaluate CanSubmitData. The property name is ignored, so any change on a required
        /// item raises it.
        /// </summary>
        private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => CanSubmitData);
        }


        /// <summary>
        /// FormFields is cleared first, so each call replaces both groups instead of appending to
        /// them.
        /// </summary>
        public void BuildFormFields()
        {
            FormFields.Clear();

            var requiredFields = new ObservableCollection<object>();


            // Form-level pickers use negative CrmIds (-1 window, -2 department, -3 status) and
            // IsFormNotFieldParameter, which keeps them apart from ids returned by GetFieldId. The
            // initial selection is null when no setting matches SelectedViewId.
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
            // The handler is attached after the initializer has set SelectedItem, so the initial
            // choice does not run ChangeForm. Only later non-null selections pass their WindowId
            // to it.
            selectedFormItem.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(selectedFormItem.SelectedItem))
                {
                    if (selectedFormItem.SelectedItem != null)
                    {
                        ChangeForm.Execute((selectedFormItem.SelectedItem as FormSettings).WindowId);
                    }
                }
            };

            // The department picker starts with nothing chosen. On Android the first department is
            // filled in at the end of the build.
            var assignedDepartment = new SelectItemForm
            {
                Name = "Assigned Deparment",
                Hint = "select department",
                Items = AvailableDepartments.ToList(),
                SelectedItem = null,
                IsFormNotFieldParameter = true,
                CrmId = (-2).ToString()
            };
            requiredFields.Add(assignedDepartment);


            // The operator picker is given the PickAgent command and is tagged with FormId -6
            // instead of a CrmId.
            requiredFields.Add(new AssignOperatorForm(PickAgent)
            {
                IsFormNotFieldParameter = true,
                FormId = (-6).ToString()
            });

            // Each required field becomes one form object, chosen by its first true flag in this
            // order: text box, drop-down, date, checkbox list, radio button, file upload. A field
            // with none of these flags is left out of the form.
            foreach (var field in FormWindowFields.Where(x => x.FieldRequired).OrderBy(x => x.FieldOrder))
            {
                if (field.IsTextBox)
                {
                    // Text fields are prefilled with FieldValue. Here and below, the hint falls
                    // back to the label when the placeholder is null.
                    requiredFields.Add(new TextFieldForm()
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        EnteredText = field.FieldValue,
                        CrmId = field.GetFieldId()
                    });
                }
                else if (field.IsDropDown)
                {
                    requiredFields.Add(new SelectItemForm()
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options,
                        CrmId = field.GetFieldId()
                    });
                }
                else if (field.IsDatePicker)
                {
                    var dateField = new SelectDateForm()
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        CrmId = field.GetFieldId()
                    };
                    requiredFields.Add(dateField);
                }
                else if (field.IsCheckBoxList)
                {
                    var selectedItems = new SelectListItemForm()
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options.ToList(),
                        CrmId = field.GetFieldId()
                    };
                    requiredFields.Add(selectedItems);
                }
                else if (field.IsRadioButton)
                {
                    // Radio buttons reuse the list form with IsSingleSelect set, rather than using
                    // the drop-down form.
                    var selectedItems = new SelectListItemForm()
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options.ToList(),
                        CrmId = field.GetFieldId(),
                        IsSingleSelect = true
                    };
                    requiredFields.Add(selectedItems);
                }
                else if (field.IsFileUpload)
                {
                    // File fields carry both the field id and the file-data id. AddAttachment is
                    // captured once here, at build time, as their add command.
                    var fileUploadForm = new FileUploadForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        CrmId = field.GetFieldId(),
                        FileDataFormId = field.GetFileDataId(),
                        AddFileCommand = AddAttachment
                    };
                    requiredFields.Add(fileUploadForm);
                }
            }


            // The optional group starts with the callback status picker. Each option's Value is
            // the ToString of a CallLogStatus member, so "Pending" carries CALLBACK_PENDING.
            ObservableCollection<object> otherFields = new ObservableCollection<object>();

            otherFields.Add(new SelectItemForm
            {
                Name = "Callback Status",
                Hint = "select callback status",
                Items = new List<object>()
                {
                    new FormWindowOption()
                    {
                        Label = "Pending", Value = CallLogStatus.CALLBACK_PENDING.ToString()
                    },
                    new FormWindowOption()
                    {
                        Label = "Open", Value = CallLogStatus.CALLBACK_OPEN.ToString()
                    },
                    new FormWindowOption()
                    {
                        Label = "Escalated", Value = CallLogStatus.CALLBACK_ESCALATED.ToString()
                    },
                    new FormWindowOption()
                    {
                        Label = "Assigned", Value = CallLogStatus.CALLBACK_ASSIGNED.ToString()
                    },
                    new FormWindowOption()
                    {
                        Label = "Closed", Value = CallLogStatus.CALLBACK_CLOSED.ToString()
                    }
                },
                SelectedItem = null,
                IsFormNotFieldParameter = true,
                CrmId = (-3).ToString()
            });


            // This loop repeats the required-field mapping for fields whose FieldRequired is
            // false. Items in this group get no PropertyChanged handler.
            foreach (var field in FormWindowFields.Where(x => !x.FieldRequired).OrderBy(x => x.FieldOrder))
            {
                if (field.IsTextBox)
                {
                    otherFields.Add(new TextFieldForm()
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        EnteredText = field.FieldValue,
                        CrmId = field.GetFieldId()
                    });
                }
                else if (field.IsDropDown)
                {
                    var selectedFormItemz = new SelectItemForm()
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options,
                        CrmId = field.GetFieldId()
                    };
                    otherFields.Add(selectedFormItemz);
                }
                else if (field.IsDatePicker)
                {
                    var dateField = new SelectDateForm()
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        CrmId = field.GetFieldId()
                    };
                    otherFields.Add(dateField);
                }
                else if (field.IsCheckBoxList)
                {
                    var selectedItems = new SelectListItemForm()
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options,
                        CrmId = field.GetFieldId()
                    };
                    otherFields.Add(selectedItems);
                }
                else if (field.IsRadioButton)
                {
                    var selectedItems = new SelectListItemForm()
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        Items = field.Options.ToList(),
                        CrmId = field.GetFieldId(),
                        IsSingleSelect = true
                    };
                    otherFields.Add(selectedItems);
                }
                else if (field.IsFileUpload)
                {
                    var fileUploadForm = new FileUploadForm
                    {
                        Name = field.FieldLabel,
                        Hint = field.FieldPlaceholder ?? field.FieldLabel,
                        CrmId = field.GetFieldId(),
                        FileDataFormId = field.GetFileDataId(),
                        AddFileCommand = AddAttachment
                    };
                    otherFields.Add(fileUploadForm);
                }
            }

            // The Cast needs every required item to implement INotifyPropertyChanged. The window
            // picker therefore ends up with two handlers: its ChangeForm one and this one.
            foreach (var item in requiredFields.Cast<INotifyPropertyChanged>())
            {
                item.PropertyChanged += ItemOnPropertyChanged;
            }

            // The required group is added first because CanSubmitData reads
            // FormFields.FirstOrDefault().
            FormFields.Add(new GroupedData()
            {
                Key = "REQUIRED FIELDS",
                Items = requiredFields
            });

            FormFields.Add(new GroupedData
            {
                Key = "OPTIONAL FIELDS",
                Items = otherFields
            });
            // On Android, each SelectItemForm in both groups that still has no selection gets its
            // first item, or null if its list is empty. This runs after the handlers are attached,
            // so if setting SelectedItem raises PropertyChanged, a filled window picker runs
            // ChangeForm and filled required pickers re-raise CanSubmitData.
            if (_appInfo.OperatingSystem == PlatformSpecific.OperatingSystem.Android)
            {
                // Only SelectItemForm instances are gathered, so list, date, text and file fields
                // keep their state.
                var fieldsToSelectFirstOption = FormFields.SelectMany(x => x.Items.Cast<object>().Where(item => item is SelectItemForm).Cast<SelectItemForm>().ToList());
                foreach (var selectItemForm in fieldsToSelectFirstOption)
                {
                    if (selectItemForm.SelectedItem == null)
                    {
                        selectItemForm.SelectedItem = selectItemForm.Items.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// This is true when every item in the first group reports IsSelected, so optional fields
        /// never block it. For example, with three required items and no department chosen, it
        /// returns false. Every item must implement IFormField, or the Cast throws.
        /// </summary>
        public bool CanSubmitData => FormFields.FirstOrDefault().Items.Cast<IFormField>().All(x => x.IsSelected);

        /// <summary>
        /// Being expression-bodied, each read runs the builder again and returns a new command,
        /// with this view model passed in.
        /// </summary>
        public MvxCommand PickAgent => new PickCallbackOperatorCommandBuilder(_pickItemService, this).BuildCommand();

        public MvxCommand SubmitCommand =>
            new SubmitCallCommandBuilder(this, _fileStreamService, _restService).BuildCommand();

        /// <summary>
        /// This opens AddAttachmentMenuViewModel with the file field's CrmId string as its
        /// parameter.
        /// </summary>
        public MvxCommand<string> AddAttachment => new MvxExceptionGuardedCommand<string>(crmId => this.ShowViewModel<AddAttachmentMenuViewModel, string>(crmId));

        /// <summary>
        /// These three attachment commands each take the FileUploadForm to act on. The camera one
        /// also gets app info.
        /// </summary>
        public MvxCommand<FileUploadForm> ChooseFromLibrary => new PickAttachmentFromLibraryCommandBuilder(_attachmentServices).BuildCommand();
        public MvxCommand<FileUploadForm> UseLastPhotoTaken => new UseLastTakenPhotoCommandBuilder(_attachmentServices).BuildCommand();
        public MvxCommand<FileUploadForm> TakeNewPhoto => new TakePhotoAttachmentCommandBuilder(_attachmentServices, _appInfo).BuildCommand();

        /// <summary>
        /// This takes a window id. The form window picker's handler calls it with the chosen
        /// WindowId.
        /// </summary>
        public MvxCommand<int> ChangeForm => new ChangeCallFormCommandBuilder(this, _restService).BuildCommand();
    }
}
