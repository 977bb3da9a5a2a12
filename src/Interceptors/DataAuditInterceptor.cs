/*
 * Before every synchronous or asynchronous save, builds one audit row for each added, modified or
 * deleted tracked entity, leaving out audit and user-action entities. Both save callbacks run the
 * same static method before handing off to the base class. That method records the calling
 * assembly, serializes entity values to JSON and adds the audit rows to the same context, so they
 * are written by the save that triggered them.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Common.Frame.Entities.Trace;
using Common.NETCore.Extensions;
using Common.EntityFramework.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Threading;

namespace Common.Frame.Interceptors
{
    public class DataAuditInterceptor : SaveChangesInterceptor
    {
        /// <summary>
        /// SaveChanges同步方法保存前的回调
        /// </summary>
        public override InterceptionResult<int> SavingChanges(DbContextEventData eventData, InterceptionResult<int> result)
        {
            // Audit rows are queued before the base call so that this same save writes them.
            OnSavingChanges(eventData);
            return base.SavingChanges(eventData, result);
        }
        /// <summary>
        /// SaveChangesAsync异步方法保存前的回调
        /// </summary>
        public override ValueTask<InterceptionResult<int>> SavingChangesAsync(DbContextEventData eventData, InterceptionResult<int> result, CancellationToken cancellationToken = default)
        {
            OnSavingChanges(eventData);
            return base.SavingChangesAsync(eventData, result, cancellationToken);
        }

        private static void OnSavingChanges(DbContextEventData eventData)
        {
            // Throws if the event carries no context.
            var dbContext = eventData.Context ?? throw new ArgumentNullException("Context");
            // Refreshes entry states so edits made directly on entity properties show up as
            // Modified before the entries are filtered.
            dbContext.ChangeTracker.DetectChanges();
            // One local timestamp is shared by every audit row of this save.
            var date = DateTime.Now;
            // The action is the assembly whose code asked for the save: past the interceptor's own
            // frames, those of EF Core, the runtime and the repository that hands the save on are skipped.
            var skipped = new[] { typeof(DbContext).Assembly, typeof(object).Assembly, typeof(IRepository<,>).Assembly };
            // SkipWhile only drops the leading interceptor frames; if no frame qualifies, the
            // action is an empty string.
            var currentAction = new StackTrace().GetFrames()
                .Select(frame => frame.GetMethod()?.DeclaringType?.Assembly)
                .SkipWhile(assembly => assembly == typeof(DataAuditInterceptor).Assembly)
                .FirstOrDefault(assembly => assembly != null && !skipped.Contains(assembly))?.ToString() ?? string.Empty;
            var dataAudits = new List<DataAuditEntity>();
            foreach (var item in dbContext.ChangeTracker.Entries())
            {
                // Leaving out audit and user-action rows keeps the log from recording its own
                // rows.
                if (item.State == EntityState.Detached || item.State == EntityState.Unchanged || item.Entity is DataAuditEntity || item.Entity is UserActionEntity) continue;
                var dataAudit = new DataAuditEntity
                {
                    TableName = item.Metadata.GetTableName() ?? string.Empty,
                    EntityState = Enum.GetName(item.State) ?? string.Empty,
                    CurrentValue = item.CurrentValues.ToObject().ToJson()!,
                    CurrentAction = currentAction,
                    IsEnable = true,
                    IsDelete = false,
                    CreateAt = date
                };
                // Only modified entries store their original values; added and deleted entries
                // keep current values alone.
                if (item.State == EntityState.Modified)
                {
                    dataAudit.OriginalValue = item.OriginalValues.ToObject().ToJson()!;
                }
                dataAudits.Add(dataAudit);
            }
            if (dataAudits.Count > 0)
            {
                // Added rows are saved by the save that is already in progress.
                dbContext.Set<DataAuditEntity>().AddRange(dataAudits);
            }
        }
    }
}
