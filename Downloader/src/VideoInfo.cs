/*
 * Holds the details of one video (pixel size, download address, file extension, duration, byte
 * size, title and thumbnail) and tells listeners when they change. Every setter except the
 * thumbnail's stores the value first and then calls OnPropertyChanged with the property's name.
 * Because of that order, a handler that reads the property gets the new value.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Downloader
{
    [Serializable]
    public class VideoInfo : INotifyPropertyChanged
    {
        private int _width;
        private int _height;
        private string _downloadUrl;
        private string _extention;
        private long _length;
        private long _videoSize;
        private string _videoTitle;
        private Image _thumbnails;


        public int Width
        {
            get { return _width; }
            set
            {
                // The event is raised on every assignment, even when the new width equals the old
                // one. The same holds for every other notifying setter.
                _width = value;
                OnPropertyChanged("Width");
            }
        }

        public int Height
        {
            get => _height;
            set
            {
                _height = value;
                OnPropertyChanged("Height");
            }
        }

        public string DownloadUrl
        {
            get => _downloadUrl;
            set
            {
                _downloadUrl = value;
                OnPropertyChanged("DownloadUrl");
            }
        }

        //文件拓展名
        public string Extention
        {
            get => _extention;
            set
            {
                _extention = value;
                OnPropertyChanged("Extention");
            }
        }

        public long Length
        {
            get => _length;
            set
            {
                _length = value;
                OnPropertyChanged("Length");
            }
        } //多个视频文件的时长

        public long VideoSize
        {
            get => _videoSize;
            set
            {
                _videoSize = value;
                OnPropertyChanged("VideoSize");
            }
        }

        public string VideoTitle
        {
            get => _videoTitle;
            set
            {
                _videoTitle = value;
                OnPropertyChanged("VideoTitle");
            }
        }

        public Image Thumbnails
        {
            get => _thumbnails;
            // Assigning a thumbnail only stores it. No PropertyChanged event is raised.
            set => _thumbnails = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers, the null-conditional call does nothing. The name passed must match
        /// the property's name exactly, because listeners such as data binding match on that
        /// string.
        /// </summary>
        protected void OnPropertyChanged(String propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
