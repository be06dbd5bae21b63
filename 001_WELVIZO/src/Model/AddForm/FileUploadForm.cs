/*
 * Models a file-upload form field: UploadFileLocalUrl records that a local file was chosen, while
 * FileUrl, set separately, is what FormValue reports. IsSelected follows the local Uri, so a field
 * can be selected while FormValue is still null until FileUrl is assigned. IsInProgress is a
 * notifying flag for bound views, and FormId mirrors CrmId.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELVIZO.Model.Annotations;
using MvvmCross.Commands;

namespace WELVIZO.Model.AddForm {
    public class FileUploadForm: INotifyPropertyChanged, IFormField, IUniqueId {
        private Uri _uploadFileLocalUrl;
        private bool _isInProgress;
        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged ([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
        }

        public string UniqueId => Name;

        public MvxCommand<string> AddFileCommand { get; set; }

        public string AttachmentId { get; set; }

        public string FileUrl { get; set; }

        public Uri UploadFileLocalUrl {
            get => _uploadFileLocalUrl;
            set {
                if (_uploadFileLocalUrl!=value) {
                    _uploadFileLocalUrl = value;
                    OnPropertyChanged();
                    // IsSelected is computed from the Uri, so it is announced here; FileUrl,
                    // AttachmentId and the other plain auto-properties raise no events.
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public bool IsInProgress {
            get => _isInProgress;
            set {
                if (_isInProgress!=value) {
                    _isInProgress = value;
                    OnPropertyChanged();
                }
            }
        }

        public string FormValue => FileUrl;

        public string FormId => CrmId;

        public bool IsFormNotFieldParameter { get; set; } = true;

        public bool IsSelected => UploadFileLocalUrl != null;
        public string Name { get; set; }
        public string Hint { get; set; }
        public string CrmId { get; set; }
        public string FileDataFormId { get; set; }
    }
}
