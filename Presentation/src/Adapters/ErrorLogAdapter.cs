/*
 * Lists log entries in a RecyclerView and passes a tapped entry to a callback. Each row shows a
 * marker coloured by level, the timestamp as title, and the message with any stack trace as body.
 * SetItems keeps the list by reference and redraws every row. The click lambda maps the holder's
 * reported position back into that list.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    class ErrorLogAdapter : RecyclerView.Adapter
    {
        private Action<Log> itemClickedListener;
        private List<Log> logs;

        public ErrorLogAdapter(Action<Log> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Log> logs)
        {
            this.logs = logs;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (logs == null)
                {
                    return 0;
                }

                return logs.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var log = logs[position];
            if (log != null && holder is LogViewHolder logViewHolder)
            {
                // GetItemTypeColor supplies a colour resource id. It is set on each bind of an
                // entry, so a recycled row does not keep another level's colour.
                logViewHolder.Type.SetBackgroundResource(GetItemTypeColor(log.LogLevel));
                // The F pattern gives the full date and long time in the current culture.
                logViewHolder.ItemTitle.Text = log.TimeStamp.ToString("F");
                logViewHolder.ItemBody.Text = log.Message;
                if (!string.IsNullOrEmpty(log.Stacktrace))
                {
                    // Two newlines leave a blank line between the message and the stack trace; a
                    // null or empty trace adds nothing.
                    logViewHolder.ItemBody.Text += $"{System.Environment.NewLine}{System.Environment.NewLine}{log.Stacktrace}";
                }
            }
        }

        /// <summary>
        /// Maps Error to red and Information to light blue; every other level falls to dark blue.
        /// </summary>
        private int GetItemTypeColor(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Error:
                    return Resource.Color.ErrorRed;
                case LogLevel.Information:
                    return Resource.Color.LSLightBlue1;
                default:
                    return Resource.Color.LSDarkBlue;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Log rows reuse the line_menu_item layout, so that layout must contain the vType,
            // txtTitle and txtBody ids that LogViewHolder looks up.
            return new LogViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.line_menu_item, parent, true),
                position =>
                {
                    // NO_POSITION (-1) at click time, null entries and a missing listener are
                    // skipped.
                    if (position < 0)
                    {
                        return;
                    }

                    var tempItem = logs[position];
                    if (itemClickedListener != null && tempItem != null)
                    {
                        itemClickedListener(tempItem);
                    }
                });
        }
    }

    public class LogViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private Action<int> itemClicked;

        public View Type { get; private set; }
        public TextView ItemTitle { get; private set; }
        public TextView ItemBody { get; private set; }

        public LogViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            Type = itemView.FindViewById<View>(Resource.Id.vType);
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.txtTitle);
            ItemBody = itemView.FindViewById<TextView>(Resource.Id.txtBody);
            this.itemClicked = itemClicked;
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            itemClicked(AdapterPosition);
        }
    }
}
